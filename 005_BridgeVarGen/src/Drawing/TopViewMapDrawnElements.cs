using LC_CDM;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using BridgeVarGen.Core.Models;

namespace BridgeVarGen.Drawing
{
    /// <summary>
    /// Class used for draw objects on canvas
    /// when operations on canvas are made, then
    /// all properities in this class is updated
    /// accordingly
    /// (properties are painted on canvas)
    /// </summary>
    public class TopViewMapDrawnElements
    {
        /// <summary>
        /// Links a drawn element to its obstacle; it stays Guid.Empty for the scale and route
        /// elements.
        /// </summary>
        public Guid Id { get; set; } // needed for obstacles
        public string Name { get; set; } // scale, route, or obstacle-custom name
        public CDMPunkt P1 { get; set; } // world coords [m]
        /// <summary>
        /// Position on the bitmap, kept beside the world coordinate so both can be saved to JSON.
        /// </summary>
        public CDMPunkt P1_bmp { get; set; }
        public CDMPunkt P2 { get; set; } // world coords [m]
        public CDMPunkt P2_bmp { get; set; }

        // actually for obstacles it is not used -> polyline is only for route or scale
        [JsonIgnore]
        public Polyline polyline { get; set; }
        [JsonIgnore]
        public Polyline polylineOld { get; set; }
        [JsonIgnore]
        public Rectangle rectP1 { get; set; } // only for obstacles -> line with width
        [JsonIgnore]
        public Rectangle rectP2 { get; set; } // only for obstacles -> line with width
        /// <summary>
        /// The brush is not saved, so elements restored from JSON have a null lineBrush until it is
        /// set again.
        /// </summary>
        [JsonIgnore]
        public SolidColorBrush lineBrush { get; set; }

        // for most case borderLine is on -> defined in each obstacle class
        // for now we leave the properties below - possibility of enhancements
        public Dictionary<ObsBorderType, TopViewMapDrawnBorders> borderLines { get; set; }

        [JsonIgnore]
        public Polygon bridgeTopViewPolygon { get; set; } // object with width and length [m]

        /// <summary>
        /// Parameterless constructor needed by System.Text.Json when loading.
        /// </summary>
        public TopViewMapDrawnElements() { }
        public TopViewMapDrawnElements(string Name, SolidColorBrush lineBrush)
        {
            this.Name = Name;
            this.lineBrush = lineBrush;
        }
        public TopViewMapDrawnElements(Guid Id, string Name, SolidColorBrush lineBrush)
        {
            this.Id = Id;
            this.Name = Name;
            this.lineBrush = lineBrush;
        }

        /// <summary>
        /// Clears the geometry and shapes but keeps Id, Name, lineBrush and borderLines, so the
        /// element can be drawn again.
        /// </summary>
        public void ClearData()
        {
            this.polyline = null;
            this.polylineOld = null;
            this.P1 = null;
            this.P1_bmp = null;
            this.P2 = null;
            this.P2_bmp = null;
            this.rectP1 = null;
            this.rectP2 = null;
            this.bridgeTopViewPolygon = null;
        }
    }
}
