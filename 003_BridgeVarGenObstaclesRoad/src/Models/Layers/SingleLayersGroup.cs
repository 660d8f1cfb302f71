/*
 * Holds an ordered collection of layer data under a set of string descriptors, and tracks a
 * selected layer through CurrentLayer, which raises a change notification via NotifyChange from
 * RoadsBase. Each constructor with parameters starts Layers empty and sets any descriptor it does
 * not take to an empty string. GiveTotalWidthInMeters sums the layer thicknesses,
 * GiveGroupLadderDescriptionList yields one text line per layer, and CopyToOriginal writes this
 * group's values and fresh copies of its layers into another instance.
 */
using BridgeVarGen.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Effects;

namespace BridgeVarGen.Obstacles.Road.Models.Layers
{
    // Klasa grupująca wszystkie warstwy arkuszy dla jednej konstrukcji (KR)
    public class SingleLayersGroup : RoadsBase, ICopyable<SingleLayersGroup>
    {
        /// <summary>
        /// Backing field, so that the CurrentLayer setter can raise its notification after storing
        /// the value.
        /// </summary>
        private SingleLayerData _currentLayer;
        public string Key { get; set; }
        public string KR { get; set; }
        public string G { get; set; }
        public string Type { get; set; }
        public string Surface { get; set; }
        public string SurfaceID { get; set; }
        public string Subbase { get; set; }
        public string Info { get; set; }
        /// <summary>
        /// Stays null after the parameterless constructor; every other constructor creates an empty
        /// collection.
        /// </summary>
        public ObservableCollection<SingleLayerData> Layers { get; set; }
        public SingleLayerData CurrentLayer
        {
            get { return _currentLayer; }
            set
            {
                _currentLayer = value;
                // Raised on every assignment, even when the value is unchanged; the string must
                // match the property name.
                NotifyChange("CurrentLayer");
            }
        }
        /// <summary>
        /// Leaves every property null, Layers included.
        /// </summary>
        public SingleLayersGroup()
        {

        }
        public SingleLayersGroup(string key, string kr, string g, string type)
        {
            Key = key;
            KR = kr;
            G = g;
            Type = type;
            Info = string.Empty;

            Surface = string.Empty;
            SurfaceID = string.Empty;
            Subbase = string.Empty;

            Layers = new ObservableCollection<SingleLayerData>();
        }

        /// <summary>
        /// Tworzy grupę warstw z danymi powierzchni i podłoża.
        /// </summary>
        /// <param name="key">Unikalny klucz identyfikujący grupę</param>
        /// <param name="surface">Powierzchnia</param>
        /// <param name="surfaceID">Identyfikator powierzchni</param>
        /// <param name="subbase">Podłoże</param>
        /// <param name="kr">Oznaczenie konstrukcji</param>
        /// <param name="type">Typ warstwy</param>
        /// <param name="info">Dodatkowe informacje o grupie</param>
        public SingleLayersGroup(string key, string surface, string surfaceID, string subbase, string kr, string type, string info)
        {
            Key = key;
            Surface = surface;
            SurfaceID = surfaceID;
            Subbase = subbase;
            KR = kr;
            Type = type;
            Info = info;
            G = string.Empty;

            Layers = new ObservableCollection<SingleLayerData>();
        }
        public SingleLayersGroup(string key, string kr, string surface, string surfaceID, string subbase)
        {
            Key = key;
            KR = kr;
            Surface = surface;
            SurfaceID = surfaceID;
            Subbase = subbase;
            Type = string.Empty;
            G = string.Empty;
            Info = string.Empty;

            Layers = new ObservableCollection<SingleLayerData>();
        }

        /// <summary>
        /// Returns 0 when Layers is null or empty; otherwise it adds the integer thicknesses,
        /// scales by 0.01 and rounds to two decimals, e.g. thicknesses 4, 8 and 20 sum to 32 and
        /// give 0.32.
        /// </summary>
        public double GiveTotalWidthInMeters()
        {
            if (Layers == null || Layers.Count == 0)
                return 0;
            int totalThickness = 0;
            foreach (var layer in Layers)
            {
                totalThickness += layer.Thickness;
            }
            return Math.Round(totalThickness * 0.01, 2);
        }

        /// <summary>
        /// Copies from this instance into target and does nothing when target is null; CurrentLayer
        /// is not copied.
        /// </summary>
        public void CopyToOriginal(SingleLayersGroup target)
        {
            if (target == null) return;
            target.Key = Key;
            target.Surface = Surface;
            target.SurfaceID = SurfaceID;
            target.Subbase = Subbase;
            target.KR = KR;
            target.Type = Type;
            target.Info = Info;
            target.G = G;
            if (Layers != null)
            {
                // The target gets a new collection of new layer objects, each filled by that
                // layer's CopyToOriginal, so the two groups share no layer instances and the
                // target's previous collection is replaced rather than cleared.
                target.Layers = new ObservableCollection<SingleLayerData>();
                foreach (var layer in Layers)
                {
                    var newLayer = new SingleLayerData();
                    layer.CopyToOriginal(newLayer);
                    target.Layers.Add(newLayer);
                }
            }
            else
            {
                target.Layers = null;
            }
        }

        /// <summary>
        /// Lines follow the order of Layers, one per layer.
        /// </summary>
        public List<string> GiveGroupLadderDescriptionList()
        {
            List<string> lines = [];
            foreach (var layer in Layers)
            {
                lines.Add(layer.GiveLadderDescription());
            }
            return lines;
        }
    }
}
