/*
 * Holds one road's cross-section data as codes and widths, and keeps two derived totals in step as
 * values change. Each numeric setter stores its value and calls NotifyChange with the property
 * name. Lane setters also re-sum their side into JZL or JZP, and those setters then recompute
 * JLtotalWidth or JPtotalWidth, so one assignment can cascade through two levels. The left total
 * depends on ChosenRoadTypeInVM, which decides whether OWL or OZP closes the sum. Helper methods
 * turn the TPR and KLD codes into a road type, a standard cross-section shape and an A-or-S check.
 */
using BridgeVarGen.Core.Models;
using System.Windows;

namespace BridgeVarGen.Obstacles.Road.Models
{
    public class SingleRoadData : RoadsBase, ICopyable<SingleRoadData>
    {
        /// <summary>
        /// Created by the constructor, so CopyToOriginal can call into it on the source side.
        /// </summary>
        public Borders Borders { get; set; }
        public string Name { get; set; }
        public string KLD { get; set; }

        private string _tpr;
        /// <summary>
        /// Unlike the numeric properties, setting TPR raises no change notification; GiveRoadType
        /// reads it on demand.
        /// </summary>
        public string TPR
        {
            get { return _tpr; }
            set
            {
                _tpr = value;
            }
        }
        public string KOD { get; set; }

        private double _pbl;
        public double PBL
        {
            get { return _pbl; }
            set 
            { 
                _pbl = value;
                NotifyChange("PBL");
            }
        }

        /// <summary>
        /// PAL and OZL are part of the left total, so their setters recompute JLtotalWidth. PBL and
        /// LPL are not, and their setters only notify.
        /// </summary>
        private double _pal;
        public double PAL
        {
            get { return _pal; }
            set
            {
                _pal = value;
                NotifyChange("PAL");
                JLtotalWidth = CalculateTotalRoadWidth(true);
            }
        }

        private double _ozl;
        public double OZL
        {
            get { return _ozl; }
            set
            {
                _ozl = value;
                NotifyChange("OZL");
                JLtotalWidth = CalculateTotalRoadWidth(true);
            }
        }

        private double _lpl;
        public double LPL
        {
            get { return _lpl; }
            set
            {
                _lpl = value;
                NotifyChange("LPL");
            }
        }
        
        /// <summary>
        /// Each of SPL1 to SPL4 re-sums all four into JZL, whose setter then recomputes
        /// JLtotalWidth. Example: SPL1 = 3.5 and SPL2 = 3.5, with the others 0, give JZL = 7.
        /// </summary>
        private double _spl1;
        public double SPL1
        {
            get { return _spl1; }
            set
            {
                _spl1 = value;
                NotifyChange("SPL1");
                JZL = CalculateRoadLanesWidth(true);
            }
        }

        private double _spl2;
        public double SPL2
        {
            get { return _spl2; }
            set
            {
                _spl2 = value;
                NotifyChange("SPL2");
                JZL = CalculateRoadLanesWidth(true);
            }
        }

        private double _spl3;
        public double SPL3
        {
            get { return _spl3; }
            set
            {
                _spl3 = value;
                NotifyChange("SPL3");
                JZL = CalculateRoadLanesWidth(true);
            }
        }

        private double _spl4;
        public double SPL4
        {
            get { return _spl4; }
            set
            {
                _spl4 = value;
                NotifyChange("SPL4");
                JZL = CalculateRoadLanesWidth(true);
            }
        }

        /// <summary>
        /// Normally derived from the SPL lanes, but it can also be set directly, as CopyToOriginal
        /// does. Either way the left total is recomputed.
        /// </summary>
        private double _jlz;
        public double JZL
        {
            get { return _jlz; }
            set
            {
                _jlz = value;
                NotifyChange("JZL");
                JLtotalWidth = CalculateTotalRoadWidth(true);
            }
        }

        /// <summary>
        /// Recomputes the left total even though OWL only enters it when ChosenRoadTypeInVM is
        /// dualCarriageway.
        /// </summary>
        private double _owl;
        public double OWL
        {
            get { return _owl; }
            set
            {
                _owl = value;
                NotifyChange("OWL");
                JLtotalWidth = CalculateTotalRoadWidth(true);
            }
        }

        private double _pdz;
        public double PDZ
        {
            get { return _pdz; }
            set
            {
                _pdz = value;
                NotifyChange("PDZ");
            }
        }

        /// <summary>
        /// OWP, JZP, PAP and OZP make up the right total, so their setters recompute JPtotalWidth.
        /// </summary>
        private double _owp;
        public double OWP
        {
            get { return _owp; }
            set
            {
                _owp = value;
                NotifyChange("OWP");
                JPtotalWidth = CalculateTotalRoadWidth(false);
            }
        }

        private double _lpp;
        public double LPP
        {
            get { return _lpp; }
            set
            {
                _lpp = value;
                NotifyChange("LPP");
            }
        }

        /// <summary>
        /// Mirrors the left lanes: SPP1 to SPP4 are summed into JZP, which then recomputes
        /// JPtotalWidth.
        /// </summary>
        private double _spp1;
        public double SPP1
        {
            get { return _spp1; }
            set
            {
                _spp1 = value;
                NotifyChange("SPP1");
                JZP = CalculateRoadLanesWidth(false);
            }
        }

        private double _spp2;
        public double SPP2
        {
            get { return _spp2; }
            set
            {
                _spp2 = value;
                NotifyChange("SPP2");
                JZP = CalculateRoadLanesWidth(false);
            }
        }

        private double _spp3;
        public double SPP3
        {
            get { return _spp3; }
            set
            {
                _spp3 = value;
                NotifyChange("SPP3");
                JZP = CalculateRoadLanesWidth(false);
            }
        }

        private double _spp4;
        public double SPP4
        {
            get { return _spp4; }
            set
            {
                _spp4 = value;
                NotifyChange("SPP4");
                JZP = CalculateRoadLanesWidth(false);
            }
        }

        private double _jzp;
        public double JZP
        {
            get { return _jzp; }
            set
            {
                _jzp = value;
                NotifyChange("JZP");
                JPtotalWidth = CalculateTotalRoadWidth(false);
            }
        }

        /// <summary>
        /// OZP also closes the left total on anything but a dual carriageway, so both totals are
        /// recomputed here.
        /// </summary>
        private double _ozp;
        public double OZP
        {
            get { return _ozp; }
            set
            {
                _ozp = value;
                NotifyChange("OZP");
                JPtotalWidth = CalculateTotalRoadWidth(false);
                JLtotalWidth = CalculateTotalRoadWidth(true);
            }
        }

        private double _pap;
        public double PAP
        {
            get { return _pap; }
            set
            {
                _pap = value;
                NotifyChange("PAP");
                JPtotalWidth = CalculateTotalRoadWidth(false);
            }
        }
        private double _pbp;
        public double PBP
        {
            get { return _pbp; }
            set
            {
                _pbp = value;
                NotifyChange("PBP");
            }
        }
        private double _hsk;
        public double HSK
        {
            get { return _hsk; }
            set
            {
                _hsk = value;
                NotifyChange("HSK");
            }
        }

        private double _sk1l;
        public double Sk1L
        {
            get { return _sk1l; }
            set
            {
                _sk1l = value;
                NotifyChange("Sk1L");
            }
        }

        private double _sk2l;
        public double Sk2L
        {
            get { return _sk2l; }
            set
            {
                _sk2l = value;
                NotifyChange("Sk2L");
            }
        }

        private double _sk1p;
        public double Sk1P
        {
            get { return _sk1p; }
            set
            {
                _sk1p = value;
                NotifyChange("Sk1P");
            }
        }

        private double _sk2p;
        public double Sk2P
        {
            get { return _sk2p; }
            set
            {
                _sk2p = value;
                NotifyChange("Sk2P");
            }
        }

        /// <summary>
        /// Switching the road type changes which term ends the left sum, so both totals are
        /// recomputed. The property itself raises no notification, and CopyToOriginal does not copy
        /// it.
        /// </summary>
        private RoadType _chosenRoadTypeInVM;
        public RoadType ChosenRoadTypeInVM 
        { 
            get { return _chosenRoadTypeInVM;}
            set
            {
                _chosenRoadTypeInVM = value;
                JLtotalWidth = CalculateTotalRoadWidth(true);
                JPtotalWidth = CalculateTotalRoadWidth(false);
            }
        }

        private double _JLtotalWidth;

        /// <summary>
        /// Stored rather than computed on read. The contributing setters assign it, and its public
        /// setter also lets any caller overwrite it.
        /// </summary>
        public double JLtotalWidth
        {
            get { return _JLtotalWidth; }
            set
            {
                _JLtotalWidth = value;
                NotifyChange("JLtotalWidth");
            }
        }

        private double _JPtotalWidth;

        public double JPtotalWidth
        {
            get { return _JPtotalWidth; }
            set
            {
                _JPtotalWidth = value;
                NotifyChange("JPtotalWidth");
            }
        }


        public SingleRoadData()
        {
            Borders = new Borders();
        }

        /// <summary>
        /// Copies through the target's setters, so each assignment fires its notification and
        /// cascade on the target. The SPL values re-sum the target's JZL before JZL itself is
        /// copied. The totals are recomputed with the target's own ChosenRoadTypeInVM. A null
        /// target is ignored.
        /// </summary>
        public void CopyToOriginal(SingleRoadData target)
        {
            if (target == null)
                return;
            target.Name = Name;
            target.KLD = KLD;
            target.TPR = TPR;
            target.KOD = KOD;
            target.PBL = PBL;
            target.PAL = PAL;
            target.OZL = OZL;
            target.LPL = LPL;
            target.SPL1 = SPL1;
            target.SPL2 = SPL2;
            target.SPL3 = SPL3;
            target.SPL4 = SPL4;
            target.JZL = JZL;
            target.OWL = OWL;
            target.PDZ = PDZ;
            target.OWP = OWP;
            target.LPP = LPP;
            target.SPP1 = SPP1;
            target.SPP2 = SPP2;
            target.SPP3 = SPP3;
            target.SPP4 = SPP4;
            target.JZP = JZP;
            target.OZP = OZP;
            target.PAP = PAP;
            target.PBP = PBP;
            target.HSK = HSK;
            target.Sk1L = Sk1L;
            target.Sk2L = Sk2L;
            target.Sk1P = Sk1P;
            target.Sk2P = Sk2P;
            // Copies into the target's existing Borders object rather than replacing it; if that
            // object is null, nothing is copied.
            Borders.CopyToOriginal(target.Borders);
        }

        /// <summary>
        /// Reads only the first character of TPR. A value starting with "2", such as "2x2", gives
        /// dualCarriageway. Any other text, a null or empty value, or "-" gives singleCarriageway.
        /// </summary>
        public RoadType GiveRoadType()
        {
            if (string.IsNullOrEmpty(TPR) || TPR == "-")
                return RoadType.singleCarriageway;
            return TPR.Substring(0, 1) == "2" ? RoadType.dualCarriageway : RoadType.singleCarriageway;
        }

        /// <summary>
        /// Maps a single carriageway to a crowned section and every other road type to a single
        /// cross slope, using only the argument and not TPR.
        /// </summary>
        public RoadCrossSectionShape GiveStandardRoadCS(RoadType roadType)
        {
            if (roadType == RoadType.singleCarriageway)
                return RoadCrossSectionShape.crowned;
            else return RoadCrossSectionShape.singleCrossSlope;
        }

        /// <summary>
        /// Returns true for KLD "A" or "S", and also when KLD is null or empty. Any other value,
        /// including lowercase "a", gives false.
        /// </summary>
        public bool RoadType_is_AorS()
        {
            if (string.IsNullOrEmpty(KLD))
                return true;
            return KLD == "A" || KLD == "S" ? true : false;
        }

        /// <summary>
        /// Sums the four lane widths of one side. Lane setters call it after storing their own
        /// value, so the new value is included.
        /// </summary>
        private double CalculateRoadLanesWidth(bool left)
        {
            return left ? SPL1 + SPL2 + SPL3 + SPL4 : SPP1 + SPP2 + SPP3 + SPP4;
        }

        /// <summary>
        /// On a dual carriageway the left side is OZL + PAL + JZL + OWL; on any other type, OZP
        /// replaces OWL. Example: OZL 0.5, PAL 1, JZL 7 and OWL 2 give 10.5 on a dual carriageway;
        /// with OZP 0.5, a single carriageway gives 9. The right side is always OWP + JZP + PAP +
        /// OZP.
        /// </summary>
        private double CalculateTotalRoadWidth(bool left)
        {
            if (left)
                return ChosenRoadTypeInVM == RoadType.dualCarriageway ? OZL + PAL + JZL + OWL : OZL + PAL + JZL + OZP;
            return OWP + JZP + PAP + OZP;
        }
    }


}
