/*
 * Geometry for a block insert at an axis point. It carries the block name, the insertion point,
 * two rotations in degrees and a single attribute text.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Helpers;

namespace LC_DWGJson.Geometry;

public class AxisDescriptionInsertGeometry : GeometryBase
{
    public string sBlockName { get; set; }
    public double[] pAxis { get; set; }
    public double rInsertDegRotation { get; set; }
    public double rAxisDegRotation { get; set; }
    public string sAttribute { get; set; }
    public AxisDescriptionInsertGeometry(string sBlockName,double[] pAxis,double rInsertDegRotation, double rAxisDegRotation, string sAttribute)
    {
        this.sBlockName = sBlockName;
        this.pAxis = pAxis;
        this.rInsertDegRotation = rInsertDegRotation;
        this.rAxisDegRotation = rAxisDegRotation;
        this.sAttribute = sAttribute;
    }
    
    /// <summary>
    /// The serializer builds objects through this public parameterless constructor, so JSON without
    /// some properties keeps these values: block 00NumOkr, a point of three zeros, rotations 0 and
    /// 90, and attribute "1".
    /// </summary>
    public AxisDescriptionInsertGeometry()
    {
        sBlockName = "00NumOkr";
        pAxis = new double[3];
        rInsertDegRotation = 0;
        rAxisDegRotation = 90;
        sAttribute = "1";
    }
}
