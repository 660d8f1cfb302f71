/*
 * Geometry for crossbar data: keyed edge distances, left and right slope points with their slope
 * values, and upper and lower lists of section points.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Helpers;

namespace LC_DWGJson.Geometry;

public class CrossBarDataGeometry : GeometryBase
{
    public List<KeyDistance> lEdgeKeyDist { get; set; }
    public double[] pLeftSlope { get; set; }
    public double[] pRightSlope { get; set; }
    public double rLSlope { get; set; }
    public double rRSlope { get; set; }
    public List<double[]> lpUpperSectionPoints { get; set; }
    public List<double[]> lpLowerSectionPoints { get; set; }
    
    /// <summary>
    /// Deserialization starts from these values, so properties missing from JSON keep a slope of
    /// 1.5 on each side, zeroed slope points and empty lists rather than nulls.
    /// </summary>
    public CrossBarDataGeometry()
    {
        lEdgeKeyDist = new List<KeyDistance>();
        pLeftSlope = new double[3];
        pRightSlope = new double[3];
        rLSlope = 1.5;
        rRSlope = 1.5;
        lpUpperSectionPoints = new List<double[]>();
        lpLowerSectionPoints = new List<double[]>();
		
    }
    
    /// <summary>
    /// A null edge sequence or a null slope point is swapped for an empty list or three zeros. The
    /// two section lists are stored exactly as passed, so a null stays null.
    /// </summary>
    public CrossBarDataGeometry(
        IEnumerable<KeyDistance> edgeKeyDist,
        double[] leftSlope,
        double[] rightSlope,
        double LSlope,
        double RSlope,
        List<double[]> upperSectionPoints,
        List<double[]> lowerSectionPoints)
    {
        // ToList copies the sequence, so later changes to the caller's collection do not reach
        // this list.
        lEdgeKeyDist = edgeKeyDist != null ? edgeKeyDist.ToList() : new List<KeyDistance>();
        pLeftSlope = leftSlope ?? new double[3];
        pRightSlope = rightSlope ?? new double[3];
        rLSlope = LSlope;
        rRSlope = RSlope;
        this.lpUpperSectionPoints = upperSectionPoints;
        this.lpLowerSectionPoints = lowerSectionPoints;
    }
}
