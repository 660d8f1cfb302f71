/*
 * Geometry for a hatch: pattern, scale, RGB colour, angle in degrees, and a boundary made of
 * straight segments.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Helpers;

namespace LC_DWGJson.Geometry;

public class HatchGeometry : GeometryBase
{
    public string sPattern { get; set; }
    public double rScale { get; set; }
    public int iColorR { get; set; }
    public int iColorG { get; set; }
    public int iColorB { get; set; }
    public double rAngleDeg { get; set; }
    public List<LwPolylineSegment> lBoundarySegments { get; set; }
    /// <summary>
    /// Deserialization goes through this constructor, so an absent pattern falls back to ANSI31 at
    /// scale 1 in black. rAngleDeg keeps its default of 0.
    /// </summary>
    public HatchGeometry()
    {
        sPattern = "ANSI31";
        rScale = 1.0;
        iColorR = 0;
        iColorG = 0;
        iColorB = 0;
        lBoundarySegments = new List<LwPolylineSegment>();
    }

    /// <summary>
    /// The boundary is given as vertices and always turned into a closed loop of segments.
    /// </summary>
    public HatchGeometry( string pattern,double scale,int r,int g,int b, double angleDeg, List<double[]> lVertex)
    {
        sPattern = pattern;
        rScale = scale;
        iColorR = r;
        iColorG = g;
        iColorB = b;
        rAngleDeg = angleDeg;
        lBoundarySegments = ConvertVerticesToSegmentsClosed(lVertex);
    }
    
    /// <summary>
    /// Fewer than three vertices, or null, gives an empty list. Otherwise n vertices give n
    /// segments: for example, 4 vertices give the edges 0→1, 1→2, 2→3 and then 3→0, which closes
    /// the loop.
    /// </summary>
    private  List<LwPolylineSegment> ConvertVerticesToSegmentsClosed(List<double[]> lVertex)
    {
        var segments = new List<LwPolylineSegment>();

        if (lVertex == null || lVertex.Count < 3)
            return segments;

        // Dodaj segmenty między kolejnymi wierzchołkami
        for (int i = 0; i < lVertex.Count - 1; i++)
        {
            // The segments hold the caller's own arrays, so each vertex array is shared between
            // the two segments that meet at it.
            segments.Add(new LwPolylineSegment
            {
                rBulge = 0,
                pStart = lVertex[i],
                pEnd = lVertex[i + 1]
            });
        }

        // Zamknij kontur — segment od ostatniego do pierwszego
        segments.Add(new LwPolylineSegment
        {
            rBulge = 0,
            pStart = lVertex[^1],
            pEnd = lVertex[0]
        });

        return segments;
    }
}
