/*
 * Geometry for a single line of text. It holds the content, insertion point, height mode and
 * value, eWidth size, rotation, width factor, horizontal and vertical justification, style and an
 * underline flag.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Helpers;

namespace LC_DWGJson.Geometry;

public class TextGeometry : GeometryBase
{
    public string sText { get; set; }
    public double[] pInsert { get; set; }
    public MeasurementMode iModeHeight { get; set; }
    public double rHeight { get; set; }
    public eWidth iHeightEGrubosc { get; set; }
    public double rRotation { get; set; }
    public double rWidthFactor {get;set;}
    public TextHorizontalJustification iJustificationH { get; set; }
    public TextVerticalJustification iJustificationV { get; set; }
    public string sTextStyle { get; set; }
    
    public bool isUnderlined {get; set;}

    /// <summary>
    /// Every parameter is optional, so new TextGeometry() with no arguments calls the parameterless
    /// constructor below rather than this one.
    /// </summary>
    public TextGeometry(string text = "Test", double[] insert = null, eWidth height = eWidth.G018, double rotation = 0,
        MeasurementMode mode = MeasurementMode.EnumWidth, TextHorizontalJustification hj = TextHorizontalJustification.Left,
        TextVerticalJustification vj = TextVerticalJustification.Baseline, double widthFactor = 0.8,bool isUnderlin = true)
    {
        sText = text;
        pInsert = insert ?? new double[3]; // tworzy domyślny punkt 0,0,0
        iModeHeight = mode;
        iHeightEGrubosc = height; // domyślna grubość 0,18
        // rHeight always starts at 0 here; the size argument goes only to iHeightEGrubosc.
        rHeight = 0;
        rRotation = rotation;
        rWidthFactor = widthFactor; // domyślny współczynnik szerokości
        iJustificationH = hj; // domyślnie do lewej
        iJustificationV = vj; // (w istocie do dołu, linia bazowa)
        // The style is fixed to CDMSTYLE because no parameter sets it.
        sTextStyle = "CDMSTYLE";
        isUnderlined = isUnderlin;
    }
    /// <summary>
    /// Deserialization uses this constructor, so JSON without pInsert or sTextStyle leaves them
    /// null, unlike the constructor above.
    /// </summary>
    public TextGeometry() { }
}
