using System.Collections.Generic;
using CadTools.Core.Geometry;

namespace CadTools.CoreTasks.DrPopPrzekrTer.Models
{
    /// <summary>
    /// Reprezentuje jeden dystrykt na osi trasy (określony względem km i odległości od trasy).
    /// </summary>
    public class District
    {
        /// <summary>
        /// Kilometraż początkowy dystryktu.
        /// </summary>
        public double Km0 { get; set; }

        /// <summary>
        /// Kilometraż końcowy dystryktu.
        /// </summary>
        public double Km1 { get; set; }

        /// <summary>
        /// Bounding box dystryktu.
        /// </summary>
        public BoundingBox2D Box { get; set; }

        /// <summary>
        /// Identyfikatory przekrojów TIN, które nachodzą na ten dystrykt.
        /// </summary>
        public List<long> TinIds { get; set; } = new();
    }
}
