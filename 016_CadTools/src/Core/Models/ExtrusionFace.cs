using CadTools.Core.Geometry;
using System.Collections.Generic;

namespace CadTools.Core.Models
{
    /// <summary>
    /// Reprezentuje pojedynczy trójkąt TIN 
    /// </summary>
    public class ExtrusionFace
    {
        /// <summary>
        /// Top and Bottom are point lists with no rule on size or pairing set here.
        /// </summary>
        public List<Point3> Top { get; set; }
        public List<Point3> Bottom { get; set; }
    }
}
