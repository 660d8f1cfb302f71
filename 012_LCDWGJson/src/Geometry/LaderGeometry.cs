/*
 * Geometry for a leader: two points, lines of text, a height and weight from eWidth, a text style
 * and a width factor.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Geometry;

namespace LC_DWGJson.Geometry;

public class LaderGeometry : GeometryBase
{
    public double[] pInsert1 { get; set; }
    public double[] pInsert2 { get; set; }
    /// <summary>
    /// The initializer gives deserialized objects an empty list when strings is missing, but the
    /// constructor below overwrites it with whatever is passed, null included.
    /// </summary>
    public List<string> strings { get; set; } = new();
    public eWidth iHeightEGrubosc { get; set; }
    public string sTextStyle { get; set; }
    public double rWidthFactor {get;set;}

    /// <summary>
    /// By default the height is G025, the style is CDMSTYLE and the width factor is 0.8.
    /// </summary>
    public LaderGeometry(double[] pInsert1, double[] pInsert2,List<string> strings,  eWidth height = eWidth.G025, string sTextStyle = "CDMSTYLE",double widthFactor = 0.8)
    {
        this.pInsert1 = pInsert1;
        this.pInsert2 = pInsert2;
        this.strings = strings;
        iHeightEGrubosc = height;
        this.sTextStyle = sTextStyle;
        rWidthFactor = widthFactor;
    }
    
    public LaderGeometry(){}
    
}
