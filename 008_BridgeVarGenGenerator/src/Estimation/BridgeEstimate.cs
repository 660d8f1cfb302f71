/*
 * Top of the estimate tree: a total cost in PLN plus the estimates for each element.
 */
using System.Collections.Generic;

namespace BridgeVarGen.Generator.Estimation
{
    public class BridgeEstimate
    {
        public double TotalCostPLN { get; set; }
        public List<BridgeElementEstimate> Elements { get; set; } = new();
    }
}
