/*
 * Geometry for a dimension: two extension points, a point for the dimension line, a level index
 * with its angle, and the dimension angle, style and integer type.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Helpers;

namespace LC_DWGJson.Geometry;

public class DimensionGeometry : GeometryBase
{
    public double[] pExt1 { get; set; }
    public double[] pExt2 { get; set; }
    public double[] pDimLine { get; set; }
    public int iLevelIndex {
        get;
        set;
    }
    public double rLevelIndexAngle { get; set; }
    public double rDimAngle { get; set; }
    public string sDimStyle { get; set; }
    public int iDimType { get; set; }
    
    /// <summary>
    /// When omitted, the level index is 0, the level angle is 90, the dimension angle is 0, the
    /// style is empty and the type is 32.
    /// </summary>
    public DimensionGeometry(double[] pExt1, double[] pExt2, double[] pDimLine,int iLevelIndex = 0, double rLevelIndexAngle = 90d, double rDimAngle = 0, string sDimStyle = "", int iDimType = 32)
    {
        this.pExt1 = pExt1;
        this.pExt2 = pExt2;
        this.pDimLine = pDimLine;
        this.rDimAngle = rDimAngle;
        this.sDimStyle = sDimStyle;
        this.iDimType = iDimType;
        this.iLevelIndex = iLevelIndex;
        this.rLevelIndexAngle = rLevelIndexAngle;
    }
    /// <summary>
    /// Used by deserialization; any property that is absent from JSON stays null or zero.
    /// </summary>
    public DimensionGeometry() { }
    
}
