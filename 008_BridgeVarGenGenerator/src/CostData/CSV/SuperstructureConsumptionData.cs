/*
 * Superstructure consumption record whose subtype comes from the caller; it must be a configured
 * subtype such as RamMono or BelPref, or the base constructor throws.
 */
using BridgeVarGen.Generator.CostData.CSV;
using BridgeVarGen.Generator.Settings;

namespace BridgeVarGen.Generator.CostData.CSV
{
    public class SuperstructureConsumptionData : ConsumptionDataBase
    {
        public BridgeType BridgeType { get; set; }
        public int SpansNum { get; set; }
        public double Ltot { get; set; }

        public SuperstructureConsumptionData(ElementType elemSubtype) : base(BridgeVarGen.Generator.ElementType.Superstructure, elemSubtype)
        {
        }
    }
}
