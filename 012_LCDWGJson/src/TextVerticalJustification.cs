/*
 * Vertical text alignment; AddText_fromCDM always uses Baseline, value 0.
 */
namespace LC_DWGJson
{
    public enum TextVerticalJustification : int
    {
        Baseline =0,
        Bottom = 1,
        Middle = 2,
        Top = 3
    }
}
