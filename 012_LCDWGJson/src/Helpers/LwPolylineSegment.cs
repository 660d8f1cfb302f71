/*
 * One segment of a polyline or hatch boundary, running from pStart to pEnd; the builders in this
 * code always set the bulge to 0.
 */
namespace LC_DWGJson.Helpers;

public class LwPolylineSegment
{

    public double rBulge { get; set; }
    public double[] pStart { get; set; }
    public double[] pEnd { get; set; }
    public LwPolylineSegment() { }
}
