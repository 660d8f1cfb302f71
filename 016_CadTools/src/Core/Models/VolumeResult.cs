namespace CadTools.Core.Models
{
    /// <summary>
    /// Przechowuje wyniki pewnych operacji
    /// </summary>
    public class VolumeResult
    {
        public double Cut { get; set; }
        public double Fill { get; set; }
        public int FaceCount { get; set; }

        /// <summary>
        /// Net is positive when fill exceeds cut. Cut and Fill are both expected to be stored as
        /// non-negative amounts.
        /// </summary>
        public double Net => Fill - Cut;
    }
}
