/*
 * Builds a named structural component whose material list comes from a static table keyed by
 * component type. The constructor stores type and name, then creates a fresh Material for each
 * table entry, in table order. Every component therefore owns its own Material objects, and
 * filling their Rate or prices never touches another component. A type with no table entry stops
 * construction with an exception.
 */
using System;
using System.Collections.Generic;

namespace BridgeVarGen.Generator.CostData
{
    public class Component
    {
        public string Name { get; set; }
        /// <summary>
        /// Read-only after construction, because the material list was built for this type.
        /// </summary>
        public ComponentType ComponentType { get; }
        /// <summary>
        /// Filled once by the constructor. There is no setter, but the list itself can still be
        /// modified.
        /// </summary>
        public List<Material> Materials { get; } = new List<Material>();

        public Component(ComponentType componentType, string name)
        {
            ComponentType = componentType;
            Name = name;
            // The static config is initialized before any instance constructor runs, so it is
            // ready here.
            CreateMaterials();
        }

        /// <summary>
        /// Each tuple gives the material type, the consumption unit and the display text. For
        /// RCBeam this yields Concrete in m3, then ReinforcingSteel in kg_m3 shown as kg.
        /// </summary>
        private void CreateMaterials()
        {
            if (!config.TryGetValue(ComponentType, out var materials))
                throw new Exception($"Brak konfiguracji dla {ComponentType}");
            foreach (var (type, unit, display) in materials)
                Materials.Add(new Material(type, unit, display));
        }

        // Konfiguracja: ComponentType -> Lista (MaterialType, ConsumptionUnit, DisplayUnit)
        private static readonly Dictionary<ComponentType, List<(MaterialType, ConsumptionUnit, string)>> config = new()
        {
            [ComponentType.RCBeam] = new List<(MaterialType, ConsumptionUnit, string)>
            {
                (MaterialType.Concrete, ConsumptionUnit.m3, "m3"),
                (MaterialType.ReinforcingSteel, ConsumptionUnit.kg_m3, "kg")
            },
            [ComponentType.PrestressedBeam] = new List<(MaterialType, ConsumptionUnit, string)>
            {
                (MaterialType.Concrete, ConsumptionUnit.m3, "m3"),
                (MaterialType.ReinforcingSteel, ConsumptionUnit.kg_m3, "kg"),
                (MaterialType.PrestressingSteel, ConsumptionUnit.kg_m3, "kg")
            },
            [ComponentType.SteelBeam] = new List<(MaterialType, ConsumptionUnit, string)>
            {
                (MaterialType.StructuralSteel, ConsumptionUnit.kg, "kg")
            },
            [ComponentType.Slab] = new List<(MaterialType, ConsumptionUnit, string)>
            {
                (MaterialType.Concrete, ConsumptionUnit.m3, "m3"),
                (MaterialType.ReinforcingSteel, ConsumptionUnit.kg_m3, "kg")
            },
            [ComponentType.Body] = new List<(MaterialType, ConsumptionUnit, string)>
            {
                (MaterialType.Concrete, ConsumptionUnit.m3, "m3"),
                (MaterialType.ReinforcingSteel, ConsumptionUnit.kg_m3, "kg")
            },
            [ComponentType.Foundation] = new List<(MaterialType, ConsumptionUnit, string)>
            {
                (MaterialType.Concrete, ConsumptionUnit.m3, "m3"),
                (MaterialType.ReinforcingSteel, ConsumptionUnit.kg_m3, "kg")
            },
            [ComponentType.WingWall] = new List<(MaterialType, ConsumptionUnit, string)>
            {
                (MaterialType.Concrete, ConsumptionUnit.m3, "m3"),
                (MaterialType.ReinforcingSteel, ConsumptionUnit.kg_m3, "kg")
            },
            [ComponentType.ApproachSlab] = new List<(MaterialType, ConsumptionUnit, string)>
            {
                (MaterialType.Concrete, ConsumptionUnit.m3, "m3"),
                (MaterialType.ReinforcingSteel, ConsumptionUnit.kg_m3, "kg")
            },
            [ComponentType.PostTensionedBeam] = new List<(MaterialType, ConsumptionUnit, string)>
            {
                (MaterialType.Concrete, ConsumptionUnit.m3, "m3"),
                (MaterialType.ReinforcingSteel, ConsumptionUnit.kg_m3, "kg"),
                (MaterialType.PrestressingSteel, ConsumptionUnit.kg_m3, "kg")
            }
        };
    }
}
