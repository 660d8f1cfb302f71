/*
 * Defines the option sets that the SelvoFen API takes for save format, list and heading type,
 * colour, border line style and width, alignment, caption type and cell vertical alignment.
 * WordDocument and Ustawienia translate Format and HorizontalAligment into Word constants.
 */
using Microsoft.Office.Interop.Word;

namespace SelvoFen
{
    public enum Format
    {
        /// <summary>
        /// As the first member, default_doc is default(Format); _ZapiszJako maps it, and any
        /// unmapped value, to Word's default save format.
        /// </summary>
        default_doc,
        doc97,
        xdoc,
        pdf,



    }

    public enum ListType
    {
        dots,
        none,



    }

    public enum HeadingType
    {
        none,
        I,
        II,
        III,
        IV,
        


    }

    public enum Color
    {
        /// <summary>
        /// None is default(Color).
        /// </summary>
        None,
        Aqua,
        Black,
        Blue,
        BlueGray,
        BrightGreen,
        Brown,
        DarkBlue,
        DarkGreen,
        DarkRed,
        DarkTeal,
        DarkYellow,
        Gold,
        Gray05,
        Gray10,
        Gray125,
        Gray15,
        Gray20,
        Gray25,
        Gray30,
        Gray35,
        Gray375,
        Gray40,
        Gray45,
        Gray50,
        Gray55,
        Gray60,
        Gray625,
        Gray65,
        Gray70,
        Gray75,
        Gray80,
        Gray85,
        Gray875,
        Gray90,
        Gray95,
        Green,
        Indigo,
        Lavender,
        LigthBlue,
        LightGreen,
        LightOrange,
        LightTurquoise,
        LightYellow,
        Lime,
        OliveGreen,
        Orange,
        PaleBlue,
        Pink,
        Plum,
        Red,
        Rose,
        SeaGreen,
        SkyBlue,
        Tan,
        Teal,
        Turquoise,
        Violet,
        White,
        Yellow,

    }

    public enum LineStyle
    {
        none,
        single,
        dot,
        dashDot,
        dashDotDot,
    }

    public enum LineWidth
    {
        /// <summary>
        /// Members run from 0 to 8 in order; their numeric values are not point widths.
        /// </summary>
        width_025pkt,
        width_050pkt,
        width_075pkt,
        width_100pkt,
        width_150pkt,
        width_225pkt,
        width_300pkt,
        width_450pkt,
        width_600pkt

    }

    public enum HorizontalAligment
    {
        /// <summary>
        /// right is the first member, so default(HorizontalAligment) is right, not left.
        /// </summary>
        right,
        left,
        center,
        justify,
    }

    public enum CaptionType
    {
        figure,
        table,
    }

    public enum CellVerticalAligment
    {
        top,
        center,
        bottom,
    }

}
