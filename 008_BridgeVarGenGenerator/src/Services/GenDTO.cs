/*
 * Carries generation settings into BridgeGenerationService. The constructor copies each argument
 * into a property without checking it. InitialData values describe the bridge cross-section and
 * equipment, and Levels values describe the support zone, terrain and road profile. TotalWidth
 * sets the edge offsets ±width/2, Angle skews the support-zone limits, and P1_minKM/P1_maxKM bound
 * where the first and last supports may stand. Lists are stored by reference, so later changes by
 * the caller are visible to the service.
 */
using BridgeVarGen.Core.Models;
using LC_CDM;
using System.Collections.Generic;

namespace BridgeVarGen.Generator.Services;

public class GenDTO
{
    // ── InitialData ──────────────────────────────
    public string InitialData_CurrentRoadClass { get; set; }
    /// <summary>
    /// Full width; each bridge edge lies at half of it on either side of the axis.
    /// </summary>
    public double InitialData_TotalWidth { get; set; }
    public double InitialData_Angle { get; set; }
    public FoundationType InitialData_FundType { get; set; }
    public double InitialData_BridgeRoadWidth { get; set; }
    public double InitialData_BridgeSidewalksWidth { get; set; }
    public int InitialData_NrOfBarriers { get; set; }
    public int InitialData_NrOfHandBarriers { get; set; }
    public int InitialData_NrOfBalustrades { get; set; }
    public int InitialData_NrOfAcousticScreens { get; set; }

    // ── Levels ───────────────────────────────────
    public int Levels_P1_minKM { get; set; }
    public int Levels_P1_maxKM { get; set; }
    /// <summary>
    /// The lowest Y value, minus 10, is the bottom limit for designed terrain levels.
    /// </summary>
    public List<CDMPunkt> Levels_TerrainPoints { get; set; }
    /// <summary>
    /// The highest Y value is the upper limit for designed terrain levels. The collection also goes
    /// to the distance calculation.
    /// </summary>
    public CDMKolekcjaPunktow Levels_RoadPointsCol { get; set; }
    public double Levels_DesignedTerrainLevel_left { get; set; }
    public double Levels_DesignedTerrainLevel_right { get; set; }
    /// <summary>
    /// Only designedTerrain triggers the checks on the two designed levels.
    /// </summary>
    public OuterSupportsTerrainDefinition Levels_TerrainDefForOuterSup { get; set; }

    public GenDTO(
        string initialData_CurrentRoadClass,
        double initialData_TotalWidth,
        double initialData_Angle,
        FoundationType initialData_fundType,
        double initialData_BridgeRoadWidth,
        double initialData_BridgeSidewalksWidth,
        int initialData_NrOfBarriers,
        int initialData_NrOfHandBarriers,
        int initialData_NrOfBalustrades,
        int initialData_NrOfAcousticScreens,
        int levels_P1_minKM,
        int levels_P1_maxKM,
        List<CDMPunkt> levels_TerrainPoints,
        CDMKolekcjaPunktow levels_RoadPointsCol,
        double levels_DesignedTerrainLevel_left,
        double levels_DesignedTerrainLevel_right,
        OuterSupportsTerrainDefinition levels_TerrainDefForOuterSup)
    {
        InitialData_CurrentRoadClass = initialData_CurrentRoadClass;
        InitialData_TotalWidth = initialData_TotalWidth;
        InitialData_Angle = initialData_Angle;
        InitialData_FundType = initialData_fundType;
        InitialData_BridgeRoadWidth = initialData_BridgeRoadWidth;
        InitialData_BridgeSidewalksWidth = initialData_BridgeSidewalksWidth;
        InitialData_NrOfBarriers = initialData_NrOfBarriers;
        InitialData_NrOfHandBarriers = initialData_NrOfHandBarriers;
        InitialData_NrOfBalustrades = initialData_NrOfBalustrades;
        InitialData_NrOfAcousticScreens = initialData_NrOfAcousticScreens;

        Levels_P1_minKM = levels_P1_minKM;
        Levels_P1_maxKM = levels_P1_maxKM;
        Levels_TerrainPoints = levels_TerrainPoints;
        Levels_RoadPointsCol = levels_RoadPointsCol;
        Levels_DesignedTerrainLevel_left = levels_DesignedTerrainLevel_left;
        Levels_DesignedTerrainLevel_right = levels_DesignedTerrainLevel_right;
        Levels_TerrainDefForOuterSup = levels_TerrainDefForOuterSup;
    }
}
