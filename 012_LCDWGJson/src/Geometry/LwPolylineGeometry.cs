/*
 * Geometry for an open lightweight polyline. It stores a global width and a list of straight
 * segments built from consecutive vertices; no closing segment is added.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Helpers;

namespace LC_DWGJson.Geometry;

public class LwPolylineGeometry : GeometryBase
{
    public double rGlobalWidth { get; set; }
    public List<LwPolylineSegment> lSegments { get; set; }
    public LwPolylineGeometry(double rGlobalWidth, List<double[]> lVertex)
    {
        this.rGlobalWidth = rGlobalWidth;
        // The segments are built once here; later changes to the vertex list do not rebuild them.
        lSegments = ConvertVerticesToSegments(lVertex);

    }

    public LwPolylineGeometry() { }
    
    /// <summary>
    /// Null or fewer than two vertices gives an empty list. Otherwise n vertices give n−1 segments:
    /// for example, 3 vertices give 0→1 and 1→2. Each segment holds the caller's own vertex arrays.
    /// </summary>
    public List<LwPolylineSegment> ConvertVerticesToSegments(List<double[]> lVertex)
    {
        List<LwPolylineSegment> segments = new List<LwPolylineSegment>();

        if (lVertex == null || lVertex.Count < 2)
            return segments;

        for (int i = 0; i < lVertex.Count - 1; i++)
        {
            var segment = new LwPolylineSegment
            {
                rBulge = 0, // brak zaokrąglenia
                pStart = lVertex[i],
                pEnd = lVertex[i + 1]
            };
            segments.Add(segment);
        }

        return segments;
    }
    
}
