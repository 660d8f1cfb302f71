/*
 * Provides a fixed in-memory table of steel beam profiles, each with a name, area and mass, looked
 * up by profile name.
 */
using System.Collections.Generic;

namespace BridgeVarGen.Generator.Estimation.SteelBeams
{
    public class SteelBeamData
    {
        public string Name { get; set; }
        public double Area { get; set; }
        public double Mass { get; set; }
    }

    public static class SteelBeamDatabase
    {
        /// <summary>
        /// Each key repeats the entry's Name and uses the default case-sensitive string comparer,
        /// so lookups need the exact text, such as HE700B. The field is readonly, but the
        /// dictionary can still be changed.
        /// </summary>
        public static readonly Dictionary<string, SteelBeamData> Beams = new Dictionary<string, SteelBeamData>()
    {
        { "HE700B",  new SteelBeamData { Name = "HE700B",  Area = 306.4,  Mass = 241   } },
        { "HE800B",  new SteelBeamData { Name = "HE800B",  Area = 334.2,  Mass = 262   } },
        { "HE900B",  new SteelBeamData { Name = "HE900B",  Area = 371.3,  Mass = 291   } },
        { "HE1000B", new SteelBeamData { Name = "HE1000B", Area = 400.0,  Mass = 314   } },
        { "HL1000A", new SteelBeamData { Name = "HL1000A", Area = 408.85, Mass = 321   } },
        { "HL1000B", new SteelBeamData { Name = "HL1000B", Area = 472.81, Mass = 371   } },
        { "HL1100B", new SteelBeamData { Name = "HL1100B", Area = 497.0,  Mass = 390   } },
        { "HL1000M", new SteelBeamData { Name = "HL1000M", Area = 525.13, Mass = 412   } },
        { "HL1100M", new SteelBeamData { Name = "HL1100M", Area = 551.2,  Mass = 433   } },
        { "HL1100R", new SteelBeamData { Name = "HL1100R", Area = 635.2,  Mass = 499   } },
        { "HL1100x548", new SteelBeamData { Name = "HL1100x548", Area = 698.3, Mass = 548   } },
        { "HL1100x607", new SteelBeamData { Name = "HL1100x607", Area = 773.1, Mass = 607   } },
        { "HL1000x748", new SteelBeamData { Name = "HL1000x748", Area = 953.4, Mass = 748.4 } }
    };
    }
}
