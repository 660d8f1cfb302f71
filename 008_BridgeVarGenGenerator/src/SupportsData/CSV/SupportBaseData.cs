/*
 * Abstract row of settable values shared by both derived classes; PillarSectionBuilder copies
 * StemB, FundB1, FundB2 and FundH from a matched pillar row into the section geometry.
 */
namespace BridgeVarGen.Generator.SupportsData.CSV
{
    public abstract class SupportBaseData
    {
        public RoadClass RoadClass { get; set; }
        public SupportBodyType BodyType { get; set; }
        public double BodyH { get; set; }
        public double StemB { get; set; }
        public double FundB1 { get; set; }
        public double FundB2 { get; set; }
        public double FundH { get; set; }
    }
}
