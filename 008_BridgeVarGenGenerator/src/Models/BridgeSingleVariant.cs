/*
 * Holds one bridge variant's data for reports and views: a list number, the shared bridge data,
 * its type and cost, and the values picked for one chosen support position. The first constructor
 * builds a list entry that carries an average cost. The two copy constructors bind a copy to one
 * position and call FillMissingDataForChosenBridges, which reads that position's distance and cost
 * out of the bridge data. Only ReportDetailed raises PropertyChanged.
 */
using BridgeVarGen.Generator.BridgesData.CSV;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BridgeVarGen.Generator.Models
{
    //SŁUŻY DO PRZECHOWYWANIA NAJWAŻNIEJSZYCH DANYCH KONKRETNEJ WIELOPOZYCJI KONSTRUKCJI BEZPOCREDNIO...
    //...DO RAPORTÓW I ORBIEKTÓW WIDOKU/ANIMACJI
    public class BridgeSingleVariant : INotifyPropertyChanged
    {
        /// <summary>
        /// The event starts with an empty handler, so it has an invocation list even before anyone
        /// subscribes.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged = delegate { };

        private bool _reportDetailed;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the ReportDetailed setter
        /// raises its change under "ReportDetailed".
        /// </summary>
        private void NotifyChange([CallerMemberName] string propertyChange = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyChange));

        public int Lp { get; set; }
        public IBridgeData BridgeData { get; set; }
        public BridgeType Type { get; set; }
        public string TypeString { get; set; }
        public int TotalValuePLN { get; set; }
        //nazwa pozycji mostu referencyjnego z którego pochodzi te dane raportowe (systemowo oraz docelowo)
        public string CurrentPositionMeters { get; set; }
        /// <summary>
        /// Stays -1 until FillMissingDataForChosenBridges sets a position.
        /// </summary>
        public int CurrentPositionID { get; set; } = -1;
        public double CurrentDist_UN_Obs { get; set; }

        //raportowe
        public bool ReportDetailed
        {
            get { return _reportDetailed; }
            set
            {
                _reportDetailed = value;
                NotifyChange();
            }
        }

        public BridgeSingleVariant(int Lp, IBridgeData bridgeData, BridgeType type, int totalValuePLN)
        {
            this.Lp = Lp;
            this.BridgeData = bridgeData;
            this.Type = type;
            this.TypeString = type.ToString();
            this.TotalValuePLN = totalValuePLN;
        }
        public BridgeSingleVariant(BridgeSingleVariant bridgeToCopy, int currentPositionID, string currentPositionMeters)
        {
            this.BridgeData = bridgeToCopy.BridgeData;
            this.Type = bridgeToCopy.Type;
            this.TypeString = bridgeToCopy.TypeString;
            FillMissingDataForChosenBridges(currentPositionID, currentPositionMeters);
        }
        /// <summary>
        /// Takes its bridge data from the caller rather than from the source, and keeps the
        /// source's type, report flag and position name.
        /// </summary>
        public BridgeSingleVariant(BridgeSingleVariant bridgeToCopy, IBridgeData bridgeData, int currentPositionID)
        {
            this.BridgeData = bridgeData;
            this.Type = bridgeToCopy.Type;
            this.TypeString = this.Type.ToString();
            this.ReportDetailed = bridgeToCopy.ReportDetailed;
            FillMissingDataForChosenBridges(currentPositionID, bridgeToCopy.CurrentPositionMeters);
        }

        public void FillMissingDataForChosenBridges(int currentPositionID, string currentPositionMeters)
        {
            this.CurrentPositionID = currentPositionID;
            this.CurrentPositionMeters = currentPositionMeters;
            // A single-value distance list applies to every position, while a longer list is
            // indexed by the position ID. If the ID is outside the list, the previous distance
            // stays.
            if (this.BridgeData.Dist_UN_Obs_InPositions is not null)
            {
                if (this.BridgeData.Dist_UN_Obs_InPositions.Count == 1)
                    this.CurrentDist_UN_Obs = this.BridgeData.Dist_UN_Obs_InPositions[0];
                if (this.BridgeData.Dist_UN_Obs_InPositions.Count > currentPositionID)
                    this.CurrentDist_UN_Obs = this.BridgeData.Dist_UN_Obs_InPositions[currentPositionID];
            }

            if (BridgeData.Estimates is not null)
            {
                // Estimates are indexed by support position, as they are built in
                // BridgesData.CalculateEstimationsAndCostsForAllVariants. The cast to int drops
                // the fraction, so 1234567.89 becomes 1234567.
                if (BridgeData.Estimates.Count > currentPositionID)
                    this.TotalValuePLN = (int)BridgeData.Estimates[currentPositionID].TotalCostPLN;
            }
        }
    }
}
