/*
 * Abutment consumption record: the base constructor is given Support and Abutment, so every
 * instance starts with body, foundation, wing-wall and approach-slab components.
 */
using BridgeVarGen.Generator.Settings;
using BridgeVarGen.Generator.CostData.CSV;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Errors;

namespace BridgeVarGen.Generator.CostData.CSV
{
    public class AbutmentConsumptionData : ConsumptionDataBase
    {
        public SupportType SupportType { get; set; }
        public double BodyH { get; set; }
        public SupportBodyType BodyType { get; set; }

        public AbutmentConsumptionData() : base(BridgeVarGen.Generator.ElementType.Support, BridgeVarGen.Generator.ElementType.Abutment)
        {
        }
    }
}
