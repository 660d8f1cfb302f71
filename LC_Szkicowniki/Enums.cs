namespace LC_Szkicowniki
{
    /// <summary>Drawing scale: how many canvas units one metre of the model takes (see ElementyDoNarysowania.Mnoznik).</summary>
    public enum Skala { wewnetrzna, Skala50, m_1_100, Skala_8cm, Skala_12cm }

    /// <summary>Units the caller names for its model coordinates (every caller gives metres).</summary>
    public enum Jednostki { metry, cm, mm, Centymetry, zycie }

    /// <summary>Text alignment codes taken by DodajTekst/DodajTekst1 (the callers also pass the int literals).</summary>
    public static class Align
    {
        public const int L = 0;
    }

    /// <summary>
    /// Where a dimension's value label goes: below or above a horizontal dimension, left or right of a vertical one.
    /// Each part names the directions in its own words; ElementyDoNarysowania maps them to those four.
    /// </summary>
    public enum KierOdsuniecia
    {
        Bottom, Top, Left, NonStandard, Dol, Gora, Lewo, Prawo,
        W_DoI, W_GorI, P_LewI, L_PraI,
        pionowo, poziomo,
        Od_dolu, Od_gory, W_lewo, W_prawo,
        DOPUNKTU, DOGORY, NORMALNY, ODWROCONY, dol, lewo, prawo
    }
}
