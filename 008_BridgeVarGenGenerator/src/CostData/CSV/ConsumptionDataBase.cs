/*
 * Base for cost consumption records: each instance carries a main element type and a subtype, and
 * its constructor fills Components from a static table keyed by subtype. Derived classes pass
 * fixed type pairs to this constructor, so their component lists exist as soon as they are built.
 * A subtype missing from the table stops construction with a GeneratorException.
 */
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Errors;
using BridgeVarGen.Generator.CostData.CSV;
using System.Collections.Generic;

namespace BridgeVarGen.Generator.CostData.CSV
{
    public abstract class ConsumptionDataBase
    {
        public RoadClass RoadClass { get; set; }
        public ElementType ElementType { get; set; }     // Main Element Type: Support, Superstructure, Other
        public ElementType ElementSubtype { get; set; }  // Specific Element Subtype: Abutment, Pillar, Wall for Support, or RamMono, BelPref, BelZesp, etc. for Superstructure

        // Props determined for ElementSubtype
        public List<Component> Components { get; set; } // List of components for the element

        /// <summary>
        /// Both types are set before CreateListOfComponents runs, because the lookup uses
        /// ElementSubtype and the error message names both.
        /// </summary>
        protected ConsumptionDataBase(ElementType elementType, ElementType elementSubtype)
        {
            ElementType = elementType;
            ElementSubtype = elementSubtype;
            CreateListOfComponents();
        }

        // Static configuration: for which element type which components should be created
        private static readonly Dictionary<ElementType, List<(ComponentType type, string description)>> config =
            new Dictionary<ElementType, List<(ComponentType type, string description)>>
        {
            // Shared by all instances. Only subtypes have entries; the main types Support and
            // Superstructure have none, so passing either one as the subtype throws.
            [BridgeVarGen.Generator.ElementType.Abutment] = new List<(ComponentType, string)>
            {
                (ComponentType.Body, "Koprus przyczółka"),
                (ComponentType.Foundation, "Fundament przyczółka"),
                (ComponentType.WingWall, "Skrzydła"),
                (ComponentType.ApproachSlab, "Płyta przejściowa")
            },

            [BridgeVarGen.Generator.ElementType.Pillar] = new List<(ComponentType, string)>
            {
                (ComponentType.Body, "Trzon filara"),
                (ComponentType.Foundation, "Fundament filara")
            },

            [BridgeVarGen.Generator.ElementType.Wall] = new List<(ComponentType, string)>
            {
                (ComponentType.Body, "Ściana ramy"),
                (ComponentType.Foundation, "Fundament ściany"),
                (ComponentType.WingWall, "Skrzydła"),
                (ComponentType.ApproachSlab, "Płyta przejściowa")
            },

            [BridgeVarGen.Generator.ElementType.RamMono] = new List<(ComponentType, string)>
            {
                (ComponentType.RCBeam, "Rygiel ramy")
            },

            [BridgeVarGen.Generator.ElementType.RamZesp] = new List<(ComponentType, string)>
            {
                (ComponentType.SteelBeam, "Belki stalowe"),
                (ComponentType.Slab,      "Płyta żelbetowa")
            },

            [BridgeVarGen.Generator.ElementType.BelPref] = new List<(ComponentType, string)>
            {
                (ComponentType.PrestressedBeam, "Belki strunobetonowe"),
                (ComponentType.Slab,            "Płyta (nadbeton)")
            },

            [BridgeVarGen.Generator.ElementType.BelZesp] = new List<(ComponentType, string)>
            {
                (ComponentType.SteelBeam, "Belki stalowe"),
                (ComponentType.Slab,      "Płyta żelbetowa")
            },

            [BridgeVarGen.Generator.ElementType.BelKabl] = new List<(ComponentType, string)>
            {
                 (ComponentType.PostTensionedBeam, "Ustój nośny kablobetonowy")
            }
        };

        private void CreateListOfComponents()
        {
            // Replaces any existing list, so components are never appended to an earlier set.
            Components = new List<Component>();

            // Example: ElementType.Abutment yields four components and ElementType.Pillar yields
            // two; an unlisted subtype leaves Components empty and throws ERR_INVALID_VALUE.
            if (!config.TryGetValue(ElementSubtype, out var comps))
            {
                throw new GeneratorException(
                    "ERR_INVALID_VALUE",
                    $"Brak konfiguracji komponentów dla ElementType: {ElementType}, ElementSubtype: {ElementSubtype}", true);
            }

            // One Component per table entry, in table order.
            foreach (var (type, desc) in comps)
            {
                Components.Add(new Component(type, desc));
            }
        }
    }
}
