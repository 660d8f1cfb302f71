/*
 * Mirrors the layout of the BC JSON file that JsonBCDataService deserializes and JsonBcMapper
 * turns into a GeneratorModel. Reference properties start as null!, so a file without those keys
 * leaves them null, and the mapper reads the ranges, point lists and deck data without a null
 * check.
 */
namespace BridgeVarGen.Services
{
    #region DTO

    public class JsonBcDto
    {
        public string? NazwaProjektu { get; set; }
        public string? NazwaObiektu { get; set; }
        public string? KategoriaDrogi { get; set; }

        public ZakresyDto Zakresy { get; set; } = null!;
        /// <summary>
        /// Each inner list is one point; the mapper reads items 0 and 1 as X and Y and ignores any
        /// further values.
        /// </summary>
        public List<List<double>> PktNiw { get; set; } = null!;
        public List<List<double>> PktTer { get; set; } = null!;
        public List<PrzeszkodaDto> Przeszkody { get; set; } = null!;

        public ZabudowaPomostuDto ZabudowaPomostu { get; set; } = null!;
    }

    public class ZakresyDto
    {
        /// <summary>
        /// The mapper treats kmSta1 to kmEnd2 as the full range and scales kmSta2 and kmEnd1 into
        /// percentages of it.
        /// </summary>
        public double kmSta1 { get; set; }
        public double kmSta2 { get; set; }
        public double kmEnd1 { get; set; }
        public double kmEnd2 { get; set; }
    }

    public class PrzeszkodaDto
    {
        public double Km { get; set; }
        public string? Name { get; set; }
        public string? Type { get; set; }
        public double Angle { get; set; }
    }

    public class ZabudowaPomostuDto
    {
        public double BZab { get; set; }
        public double BUNo { get; set; }
        public double BJez { get; set; }
        public double BKap { get; set; }

        public int nBar { get; set; }
        public int nBPo { get; set; }
        public int nBal { get; set; }
        public int nEkr { get; set; }
    }

    #endregion
}
