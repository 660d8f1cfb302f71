/*
 * Holds a bridge's starting parameters: name, width, angle, route kilometre, road class,
 * foundation type and equipment counts. The parameterless constructor fills working defaults, the
 * name-only constructor sets just the name, and CreateTestData builds a fixed sample.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.Models;
using LC_DWGJson;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BridgeVarGen.Models
{
    public class InitialData : INotifyPropertyChanged
    {
        public string BridgeName { get; set; }
        public double TotalWidth { get; set; }
        public double Angle { get; set; }
        /// <summary>
        /// Angle is in degrees: 90 gives 90·π/180 ≈ 1.5708 rad, and the test value 80 gives about
        /// 1.3963.
        /// </summary>
        public double AngleRad { get { return Angle*Math.PI / 180; } }
        public double InitialRouteKm { get; set; }
        public ObservableCollection<string> RoadClasses { get; set; }
        public string CurrentRoadClass { get;  set; }
        public FoundationType FundType { get; set; }
        public double BridgeRoadWidth { get; set; }
        public double BridgeSidewalksWidth { get; set; }
        public int NrOfBarriers { get; set; }
        public int NrOfHandBarriers { get; set; }
        public int NrOfBalustrades { get; set; }
        public int NrOfAcousticScreens { get; set; }

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        public InitialData()
        {
            BridgeName = "WD-10";
            TotalWidth = 10;
            Angle = 90;
            InitialRouteKm = 10500;
            RoadClasses = HelpMet.GiveRoadClasses();
            // The first road class becomes the current one, so GiveRoadClasses must return at
            // least one entry.
            CurrentRoadClass = RoadClasses[0];
            FundType = FoundationType.shallow;
        }
        /// <summary>
        /// Only BridgeName is set here. RoadClasses and CurrentRoadClass stay null and the numbers
        /// stay zero unless an object initializer sets them.
        /// </summary>
        public InitialData(string bridgeName)
        {
            BridgeName = bridgeName;
        }
        public static InitialData CreateTestData()
        {
            ObservableCollection<string> roadClasses = HelpMet.GiveRoadClasses();
            // The object initializer runs after the name-only constructor, so the fields listed
            // here supply what that constructor leaves unset.
            return new InitialData("MD-15")
            {
                Angle = 80,
                InitialRouteKm = 10050,
                TotalWidth = 15,
                RoadClasses = roadClasses,
                FundType = FoundationType.deep,
                BridgeRoadWidth = 10,
                BridgeSidewalksWidth = 4,
                NrOfBarriers = 1,
                NrOfHandBarriers = 1,
                NrOfBalustrades = 1,
                NrOfAcousticScreens = 0,
                CurrentRoadClass = roadClasses[0]
            };
        }

        void NotifyChange([CallerMemberName] string propertyChange = "") { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyChange)); } }
    }
}
