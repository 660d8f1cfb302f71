/*
 * Holds the thickness and offset values of a frame support as plain properties. The full
 * constructor also derives FakeWidthForGen from the wall thicknesses.
 */
namespace BridgeVarGen.Generator.Models
{
    public class FrameSupportGeomData
    {
        public double FrameSlabCornerThickness { get; set; }
        public double WallThicknessUpper { get; set; }
        public double WallThicknessBottom { get; set; }
        public double FundThickness { get; set; }
        public double FundDistAxisObst { get; set; }
        public double FundDistAxisBackfill { get; set; } //Zasypka
        public double FakeWidthForGen { get; set; }
        public FrameSupportGeomData() { }
        public FrameSupportGeomData(double frameSlabCornerThick, double wallThickUp, double wallThickBottom, double fundThick, double fundDistAxObst, double fundDistAxBackfill)
        {
            this.FrameSlabCornerThickness = frameSlabCornerThick;
            this.WallThicknessUpper = wallThickUp;
            this.WallThicknessBottom = wallThickBottom;
            this.FundThickness = fundThick;
            this.FundDistAxisObst = fundDistAxObst;
            this.FundDistAxisBackfill = fundDistAxBackfill;

            // Twice the sum of half the bottom wall plus the upper wall minus the bottom wall:
            // upper 0.6 and bottom 1.0 give 2 × (0.5 + 0.6 − 1.0) = 0.2. The parameterless
            // constructor leaves this at 0.
            this.FakeWidthForGen = 2 * (0.5 * this.WallThicknessBottom + this.WallThicknessUpper - this.WallThicknessBottom);
        }
    }
}
