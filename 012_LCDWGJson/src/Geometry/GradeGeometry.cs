/*
 * Geometry for a grade label: an insertion point, the grade value, a height and weight taken from
 * eWidth, and a text width factor.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Helpers;

namespace LC_DWGJson.Geometry;

public class GradeGeometry : GeometryBase
{
    public double[] pInsert { get; set; }
    public double rGrade { get; set; }
    public eWidth iHeightEGrubosc { get; set; }
    public double rWidthFactor { get; set; }

    /// <summary>
    /// By default the weight is G018 and the width factor 0.8.
    /// </summary>
    public GradeGeometry(double[] pInsert, double rGrade,eWidth iHeightEGrubosc = eWidth.G018,double rWidthFactor = 0.8)
    {
        this.pInsert = pInsert;
        this.rGrade = rGrade;
        this.iHeightEGrubosc = iHeightEGrubosc;
        this.rWidthFactor = rWidthFactor;
    }
    public GradeGeometry() { }
}
