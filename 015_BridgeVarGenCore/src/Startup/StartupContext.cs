/*
 * Mutable settings describing how the program was started. They cover the working mode, whether BC
 * created or launched it, and the BC data, template, project and bridge names. They also hold the
 * JSON input path, the data reading mode and the AppData saving locations.
 */
using BridgeVarGen.Core.Models;

namespace BridgeVarGen.Core.Startup;
public class StartupContext
{
    /// <summary>
    /// The mode starts as BridgeGenerator and both BC flags start false. Every string property is
    /// null until set, and DataReadingMode starts at its first member, JsonBC.
    /// </summary>
    public ProgramMode ProgramWorkingMode { get; set; } = ProgramMode.BridgeGenerator;
    public bool CreatedByBC { get; set; } = false;
    public bool LaunchedByBC { get; set; } = false;
    public string BCDataPath { get; set; }
    public string BCTemplateName { get; set; }
    public string BCProjectDirectory { get; set; }
    public string BCBridgeName { get; set; }
    public string JsonFilePath { get; set; }
    public DataReading DataReadingMode { get; set; }
    public string AppDataSavingDirectory { get; set; }   // katalog AppData programu BridgeVarGen
    public string DrawingDataSavingPath { get; set; }    // katalog AppData/Drawing_Data
    public string WindowDataSavingPath { get; set; }     // katalog AppData/Setting_Data

}
