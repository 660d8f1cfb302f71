/*
 * Geometry for a legend: an insertion point, a title, lines of entries, separate eWidth sizes for
 * the entries and the title, a text style and a width factor.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Geometry;

namespace LC_DWGJson.Geometry;

public class LegendGeometry : GeometryBase
{
    public double[] pInsert { get; set; }
    public string sLegendTitle { get; set; }
    public List<string> strings { get; set; } = new();
    public eWidth iHeightEGrubosc { get; set; }
    public eWidth iHeightEGruboscTitle { get; set; }
    public string sTextStyle { get; set; }
    public double rWidthFactor {get;set;}

    /// <summary>
    /// By default the title is "Legenda:", entries use G025 and the title G035, the style is
    /// CDMSTYLE and the width factor is 0.8. A null strings argument replaces the initialized empty
    /// list.
    /// </summary>
    public LegendGeometry(double[] pInsert,List<string> strings,string sLegendTitle = "Legenda:",  eWidth height = eWidth.G025, eWidth heightT = eWidth.G035, string sTextStyle = "CDMSTYLE",double widthFactor = 0.8)
    {
        this.pInsert = pInsert;
        this.sLegendTitle = sLegendTitle;
        this.strings = strings;
        iHeightEGrubosc = height;
        iHeightEGruboscTitle = heightT;
        this.sTextStyle = sTextStyle;
        rWidthFactor = widthFactor;
    }
    
    public LegendGeometry(){}
}
