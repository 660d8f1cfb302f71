/*
 * Holds bridge variant data and a collection of chosen variants. Both stay null after construction
 * until InitializeBridgesData creates them and fills BridgesDataa through InitializeAllData.
 */
using BridgeVarGen.Generator.Models;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BridgeVarGen.Models
{
    public class BridgeResults : INotifyPropertyChanged
    {
        public BridgesData BridgesDataa { get; set; }
        public ObservableCollection<BridgeSingleVariant> ChosenBridges { get; set; }
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        public BridgeResults() { }
        public void InitializeBridgesData()
        {
            // Calling this again discards the previous data and empties the chosen list.
            BridgesDataa = new();
            BridgesDataa.InitializeAllData();
            ChosenBridges = new();
        }
        void NotifyChange([CallerMemberName] string propertyChange = "") { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyChange)); } }
    }
}
