/*
 * Groups the estimate entries that belong to one component type within an element.
 */
using System.Collections.Generic;

namespace BridgeVarGen.Generator.Estimation
{
    public class EstimateComponent
    {
        public ComponentType ComponentType { get; set; }
        public List<EstimateEntry> EstimateEntries { get; set; } = new List<EstimateEntry>();
    }
}
