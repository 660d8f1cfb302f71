/*
 * Pillar consumption record: SupportType defaults to Pillar and the base receives the Pillar
 * subtype, so each instance starts with exactly two components, body and foundation.
 */
using BridgeVarGen.Generator.Settings;
using BridgeVarGen.Generator.CostData.CSV;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Errors;

namespace BridgeVarGen.Generator.CostData.CSV
{
    public class PillarConsumptionData : ConsumptionDataBase
    {
        public SupportType SupportType { get; set; } = SupportType.Pillar;
        public double BodyH { get; set; }
        public SupportBodyType BodyType { get; set; }

        public PillarConsumptionData() : base(BridgeVarGen.Generator.ElementType.Support, BridgeVarGen.Generator.ElementType.Pillar)
        {
        }
    }
}
