/*
 * A straight line from pStart to pEnd. The empty constructor is used by deserialization.
 */
using System.Text.Json.Serialization;

namespace LC_DWGJson.Geometry;

public class LineGeometry : GeometryBase
{
    public double[] pStart { get; set; }

    public double[] pEnd { get; set; }
    
    public LineGeometry(double[] pStart, double[] pEnd)
    {
        this.pStart = pStart;
        this.pEnd = pEnd;
    }
    public LineGeometry() { }
}
