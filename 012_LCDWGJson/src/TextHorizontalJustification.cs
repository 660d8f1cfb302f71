/*
 * Horizontal text alignment from 0 to 2, passed to TextGeometry.
 */
namespace LC_DWGJson
{
    public enum TextHorizontalJustification : int
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

}
