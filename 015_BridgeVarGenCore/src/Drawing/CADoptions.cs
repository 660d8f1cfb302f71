/*
 * Global drawing settings for CAD output, kept as public static fields. They hold layer name
 * prefixes, default level-mark block names with their tag text, and line widths given as eWidth
 * values. They also hold linetype names, text and dimension factors, and the concrete hatch
 * pattern, scale and colour value. None of the fields is readonly or const, so any code can change
 * a value, and the new value then applies to every later use across the program.
 */
using BridgeVarGen.Core.ViewModels;
using LC_DWGJson;
using System.Windows.Media;

namespace BridgeVarGen.Core.Drawing;
/// <summary>
/// A static class, so every caller shares one copy of these values.
/// </summary>
public static class CADoptions
{
    // Nazwy warstw
    public static string layerUN = "GMUstNos-";
    public static string layerSup = "GMPodBet-";
    public static string layerObst = "GWPTerPrz-";

    // Domyślna kota - do funkcji getLevel
    public static string kotaUN = "00kota4";
    public static string kotaUNTag = "%%P000.000";

    /// <summary>
    /// kotaObst and kotaStructure hold the same block name and tag text, but as separate fields
    /// each can be changed without affecting the other.
    /// </summary>
    public static string kotaObst = "00kota3";
    public static string kotaObstTag = "%%P000.000";

    public static string kotaStructure = "00kota3";
    public static string kotaStructureTag = "%%P000.000";

    // Szerokości linii ustrojowych
    public static eWidth UNlineThin = eWidth.G025;
    public static eWidth UNlineThick = eWidth.G035;
    public static eWidth SuplineThick = eWidth.G035;
    public static eWidth SuplineNormal = eWidth.G025;

    // Szerokości linii obiektów
    public static eWidth ObsLineThin = eWidth.G018;
    public static eWidth ObsLineNormal = eWidth.G025;
    public static eWidth ObsLineMid = eWidth.G035;
    public static eWidth ObsLineThick = eWidth.G050;
    public static eWidth ObsLineVeryThick = eWidth.G070;

    // Osie
    public static eWidth UNAxisLine = eWidth.G025;
    public static eWidth ObsAxisLine = eWidth.G025;
    // Teksty - wysokość
    public static eWidth TextHeightNormal = eWidth.G025;

    // Teksty - szerokość linii
    public static eWidth TextColorThin = eWidth.G025;
    public static eWidth TextColorThick = eWidth.G035;

    // Wymiaros
    public static eWidth DimsLineNormal = eWidth.G025;

    // Typy linii
    public static string UNAxisLineName = "CENTER";
    public static string ObsAxisLineName = "CENTER2";
    public static string DashedLineName = "DASHED";

    // Wymiary
    public static double TextWidthFactor = 0.8; // szerokość liter 80% wysokości
    public static double DimFundOffset = 2; // różnica w wysokości między poziomem fundamentów, a otworu w filarze

    // Hatch
    public static string HatchPatternConcrete = "ANSI33";
    /// <summary>
    /// The hatch scale and colour value go with the ANSI33 pattern above and are used together for
    /// concrete.
    /// </summary>
    public static double HatchScaleConcrete = 0.015;
    public static int HatchRGBConcrete = 192;
}
