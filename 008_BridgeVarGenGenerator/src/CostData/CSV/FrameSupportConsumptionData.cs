/*
 * Frame support consumption record: SupportType defaults to Frame and the base receives the Wall
 * subtype, so construction creates body, foundation, wing-wall and approach-slab components.
 */
using BridgeVarGen.Generator.Settings;
using BridgeVarGen.Generator.CostData.CSV;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Errors;

namespace BridgeVarGen.Generator.CostData.CSV
{
    public class FrameSupportConsumptionData : ConsumptionDataBase
    {
        public SupportType SupportType { get; set; } = SupportType.Frame;
        public double BodyH { get; set; }
        public SupportBodyType BodyType { get; set; }
        public FrameSupportConsumptionData() : base(BridgeVarGen.Generator.ElementType.Support, BridgeVarGen.Generator.ElementType.Wall)
        {
        }
    }
}
