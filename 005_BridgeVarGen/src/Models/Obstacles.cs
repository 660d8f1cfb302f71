/*
 * Wraps the project's obstacles in an ObservableCollection of IObstacle, so obstacles of any type
 * can be held together. ProjectSaveService replaces the whole collection when loading from JSON.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Obstacles.Road.Models;
using BridgeVarGen.Obstacles.River.Models;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;


namespace BridgeVarGen.Models
{
    public class Obstacles : INotifyPropertyChanged
    {
        public ObservableCollection<IObstacle> ObstaclesList { get; set; }
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public Obstacles()
        {
            // The list starts empty rather than null after construction.
            ObstaclesList = new();
        }

        public static Obstacles CreateTestData()
        {
            // The test data holds a single road obstacle built by ObstacleRoad.CreateTestData.
            Obstacles obstacles = new();
            ObstacleRoad road = ObstacleRoad.CreateTestData(1, 10550, 93.0, 80.0, 7, false, false, false, false);
            ObstacleRiver river = ObstacleRiver.CreateTestData(2, 10580, 92.5, 75.0);
            obstacles.ObstaclesList.Add(road);
            return obstacles;

        }

        void NotifyChange([CallerMemberName] string propertyChange = "") { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyChange)); } }
    }
}
