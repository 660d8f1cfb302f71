using CadTools.Core.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadTools.Core.Models
{
    /// <summary>
    /// Reprezentuje pojedynczy trójkąt TIN wraz z informacjami o przesunięciu i wolumenie.
    /// </summary>
    public class EditableTinFace
    {
        // Identyfikator trójkąta z Autocad
        public long Id { get; set; }
        /// <summary>
        /// Lista punktów trójkąta (3 wierzchołki) po przesunięciu.
        /// </summary>
        public List<Point3> Vertices { get; set; }

        /// <summary>
        /// Lista punktów trójkąta (3 wierzchołki) przed przesunięciem
        /// </summary>
        public List<Point3> VerticesBefore { get; set; }

        /// <summary>
        /// Powierzchnia wolumenu powstała w wyniku przesunięcia tego trójkąta.
        /// volume > 0 → nasyp/płaszcz
        /// volume < 0 → wykop
        /// </summary>
        public double Volume { get; set; }

        /// <summary>
        /// Volume is the XY area of the original triangle times the mean vertical shift of its
        /// vertices. Example: area 10 and shifts 1, 2, 3 give 20.
        /// </summary>
        public void CalculateVolume()
        {
            var verticesBefore = RemoveDuplicateVertex(VerticesBefore);  
            var vertices = RemoveDuplicateVertex(Vertices);             
            // Anything other than exactly three distinct vertices, before or after, gives a volume
            // of 0.
            if (verticesBefore.Count != 3 || vertices.Count != 3)
            {
                Volume = 0;
                return;
            }

            // Area of projection at original elevation (2D)
            double areaOriginal = TriangleArea2D(verticesBefore[0], verticesBefore[1], verticesBefore[2]);

            // Height differences at vertices
            double dz1 = vertices[0].Z - verticesBefore[0].Z;
            double dz2 = vertices[1].Z - verticesBefore[1].Z;
            double dz3 = vertices[2].Z - verticesBefore[2].Z;

            // Average change in height
            double avgDz = (dz1 + dz2 + dz3) / 3.0;

            Volume = areaOriginal * avgDz;

        }
        private List<Point3> RemoveDuplicateVertex(List<Point3> pts) 
        {
            if (pts == null)
                return new List<Point3>();
            
            // Lists of three or fewer are copied without checking; deduplication only runs on
            // longer lists.
            if (pts.Count <= 3)
                return pts.ToList();

            var uniqueVertices = new List<Point3>();
            foreach (var point in pts)
            {
                // Points count as duplicates when X, Y and Z are all within 1E-6. The first
                // occurrence is kept.
                bool isDuplicate = uniqueVertices.Any(p => Math.Abs(p.X - point.X) < 1E-6 &&
                                                             Math.Abs(p.Y - point.Y) < 1E-6 &&
                                                             Math.Abs(p.Z - point.Z) < 1E-6);
                if (!isDuplicate)
                {
                    uniqueVertices.Add(point);
                }
            }
            return uniqueVertices;
        }

        /// <summary>
        /// Shoelace formula on X and Y only; the absolute value makes the winding order irrelevant.
        /// </summary>
        private double TriangleArea2D(Point3 a, Point3 b, Point3 c)
        {
            return Math.Abs((a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y)) / 2.0);
        }
    }
}
