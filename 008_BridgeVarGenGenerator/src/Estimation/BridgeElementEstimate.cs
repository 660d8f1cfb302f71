/*
 * Holds one estimated bridge element: its name, an optional type and subtype, and its list of
 * estimate components.
 */
using System.Collections.Generic;

namespace BridgeVarGen.Generator.Estimation
{
    public class BridgeElementEstimate
    {
        public string Name { get; set; }

        public ElementType? ElementType { get; set; }
        public ElementType? ElementSubtype { get; set; }
        public List<EstimateComponent> Components { get; set; } = [];
    }
}
