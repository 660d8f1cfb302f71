/*
 * Holds twelve double values, named as min and max pairs for six codes, with no check tying a min
 * to its max. CopyToOriginal copies all of them into another instance.
 */
using BridgeVarGen.Core.Models;

namespace BridgeVarGen.Obstacles.Road.Models
{
    public class Borders : ICopyable<Borders>
    {
        public double PBmin { get; set; }
        public double PBmax { get; set; }
        public double PAmin { get; set; }
        public double PAmax { get; set; }
        public double OZmin { get; set; }
        public double OZmax { get; set; }
        public double SPLmin { get; set; }
        public double SPLmax { get; set; }
        public double PDZmin { get; set; }
        public double PDZmax { get; set; }
        public double SPPmin { get; set; }
        public double SPPmax { get; set; }

        public Borders() { }
        /// <summary>
        /// Copies every value onto the given target and leaves this instance unchanged. A null
        /// target is ignored, so SingleRoadData can pass its target's Borders without checking it
        /// first.
        /// </summary>
        public void CopyToOriginal(Borders target)
        {
            if (target == null)
                return;
            target.PBmin = PBmin;
            target.PBmax = PBmax;
            target.PAmin = PAmin;
            target.PAmax = PAmax;
            target.OZmin = OZmin;
            target.OZmax = OZmax;
            target.SPLmin = SPLmin;
            target.SPLmax = SPLmax;
            target.PDZmin = PDZmin;
            target.PDZmax = PDZmax;
            target.SPPmin = SPPmin;
            target.SPPmax = SPPmax;
        }
    }
}
