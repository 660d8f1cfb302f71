using BridgeVarGen.Generator.BridgesData.CSV;
using System;
using System.Collections.Generic;

namespace BridgeVarGen.Generator.Models
{
    public abstract class BridgeBase
    {
        //dziedziczone - pola informacyjne wchodzące w skład danych do wczytania z plików CSV
        public BridgeType Type { get; set; }

        /// <summary>
        /// Keyed by the variant's string name; CreatedSingleVariants holds the variants made for
        /// the current input.
        /// </summary>
        public Dictionary<string, IBridgeData> ImportedBridgeVariantsData { get; set; }
        public Dictionary<string, IBridgeData> CreatedSingleVariants { get; set; }
    }
}
