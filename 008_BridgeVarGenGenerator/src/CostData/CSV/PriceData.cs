using BridgeVarGen.Generator.CostData.CSV;

namespace BridgeVarGen.Generator.CostData.CSV
{
    /// <summary>
    /// One price row. A price is identified by element, subtype, component and material. PriceValue
    /// is given per ConsumptionUnit, so it must be multiplied by a consumption in that same unit.
    /// </summary>
    public class PriceData
    {
        public ElementType ElementType { get; set; }     // Main Element Type: Support, Superstructure, Other
        public ElementType ElementSubtype { get; set; }  // Specific Element Subtype: Abutment, Pillar, Wall for Support, or RamMono, BelPref, BelZesp, etc. for Superstructure
        public ComponentType ComponentType { get; set; } // Type of the component: Body, Foundation, WingWall, Slab, etc.
        public MaterialType MaterialType { get; set; }  // Type of the material
        public string Description { get; set; } // Description of the material type
        public string PriceSource { get; set; } // Source of the price information

        public double PriceValue { get; set; } // Price in consumption unit
        public ConsumptionUnit ConsumptionUnit { get; set; } // Unit of consumption for the type

        public PriceData()
        {
            
        }
    }
}
