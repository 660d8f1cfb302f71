/*
 * Holds the top-view map state: a name-keyed dictionary of drawn elements, route kilometres, the
 * loaded image path and the pixel-to-metre scale. WPF objects and the obstacle list are excluded
 * from JSON. A loaded map therefore keeps only the image path, and the obstacle list must be
 * supplied again, either by PassDataFromBC or by ProjectSaveService.Load.
 */
using LC_CDM;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Drawing;
using System.Text.Json.Serialization;

namespace BridgeVarGen.Models
{
    public class TopViewMap : INotifyPropertyChanged
    {
        public string scaleName { get; set; } = "scale";
        public string routeName { get; set; } = "route";
        public Dictionary<string, TopViewMapDrawnElements> DrawnedElements { get; set; }
        [JsonIgnore]
        public List<IObstacle> ObstaclesListFromBC { get; set; }
        public double Route_km1 { get; set; }
        public double Route_km2 { get; set; }
        [JsonIgnore]
        public ImageSource LoadedImage { get; set; }
        public string LoadedImagePath { get; set; }
        public int ScalePixels { get; set; }
        public double ScaleMeters { get; set; }
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public TopViewMap()
        {
            InitializeDrawnedElementsDictionary();
        }

        void InitializeDrawnedElementsDictionary()
        {
            // Property initializers run before the constructor body, so the two entries are keyed
            // "scale" and "route".
            DrawnedElements = new Dictionary<string, TopViewMapDrawnElements>
            {
                { scaleName, new TopViewMapDrawnElements(scaleName, Options.brushLineScale) },
                { routeName, new TopViewMapDrawnElements(routeName, Options.brushLineRoute) }
            };
        }

        /// <summary>
        /// Passes the obstacles and route kilometres read from the BC file
        /// </summary>
        public void PassDataFromBC(List<IObstacle> obstacles,double route_km1, double route_km2)
        {
            ObstaclesListFromBC = obstacles;
            Route_km1 = route_km1;
            Route_km2 = route_km2;
            // After this call DrawnedElements is null, so any code that reads it must handle null.
            DrawnedElements = null;
        }

        void NotifyChange([CallerMemberName] string propertyChange = "") { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyChange)); } }
    }
}
