// Stand-in for the GstarCAD .NET API (namespace Gssoft.Gscad.Colors), part of a CAD host program:
// a colour given by its index in the CAD palette (ACI).
namespace Gssoft.Gscad.Colors
{
    public enum ColorMethod
    {
        ByAci,
    }

    public class Color
    {
        private Color(short colorIndex) { ColorIndex = colorIndex; }

        public short ColorIndex { get; }

        public static Color FromColorIndex(ColorMethod method, short colorIndex) => new Color(colorIndex);
    }
}
