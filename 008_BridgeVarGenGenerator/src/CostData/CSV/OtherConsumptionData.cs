/*
 * Pairs a component type with a numeric rate, without the ConsumptionDataBase component list.
 */
using BridgeVarGen.Generator.CostData.CSV;

namespace BridgeVarGen.Generator.CostData.CSV
{
    public class OtherConsumptionData
    {
        public ComponentType ComponentType { get; set; }
        public double Rate { get; set; }

        public OtherConsumptionData()
        {
        }
    }
}
