using System.Text.Json.Serialization;
using System.Windows.Media;
using System.Windows.Shapes;
using BridgeVarGen.Core.Models;
using LC_CDM;

namespace BridgeVarGen.Drawing
{
    /// <summary>
    /// Class used for draw Top view Map - in WD elements - will be abandoned, as we left only line of element on the Top map
    /// </summary>
    public class TopViewMapDrawnBorders
    {
        /// <summary>
        /// Border type; used as the key in the borderLines dictionary of TopViewMapDrawnElements.
        /// </summary>
        public ObsBorderType Obt { get; set; }
        public CDMPunkt P1 { get; set; } // world coords [m]
        /// <summary>
        /// Bitmap-space counterpart of P1; P2_bmp stands in the same relation to P2.
        /// </summary>
        public CDMPunkt P1_bmp { get; set; }
        public CDMPunkt P2 { get; set; } // world coords [m]
        public CDMPunkt P2_bmp { get; set; }

        /// <summary>
        /// WPF shapes are not saved to JSON and must be rebuilt after loading.
        /// </summary>
        [JsonIgnore]
        public Polyline polyline { get; set; }
        [JsonIgnore]
        public Polyline polylineOld { get; set; }

        public TopViewMapDrawnBorders() { }
        public TopViewMapDrawnBorders(ObsBorderType Obt)
        {
            this.Obt = Obt;
        }
    }
}
