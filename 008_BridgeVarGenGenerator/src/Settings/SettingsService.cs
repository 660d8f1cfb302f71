/*
 * Keeps one shared set of numeric settings in memory and syncs it with a two-column CSV file.
 * Initialize must run first: it picks the active file and then calls Load, which fills Settings by
 * fixed row positions. The file is chosen in order: a project-folder copy, then a user app-data
 * copy, then a default file shipped in the application's Settings subfolder, with missing copies
 * created from the level below. Save writes either the live Settings to the active file or an
 * edited instance to the app-data copy. LoadDefaultsToNewInstance reads the shipped defaults
 * without touching the live Settings.
 */
using BridgeVarGen.Core;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;

namespace BridgeVarGen.Generator.Settings
{
    public class SettingsService
    {
        /// <summary>
        /// Lazy creation with a private constructor means every caller of Instance shares one
        /// object, built on first access.
        /// </summary>
        private static readonly Lazy<SettingsService> _instance = new Lazy<SettingsService>(() => new SettingsService());
        public static SettingsService Instance => _instance.Value;

        /// <summary>
        /// Load overwrites the properties of this object in place and never replaces it, so
        /// references to Settings held elsewhere see reloaded values.
        /// </summary>
        public AppSettings Settings { get; private set; } = new AppSettings();

        private SettingsService() { }

        /// <summary>
        /// The active settings file chosen by SetTheFilePath; Load and the parameterless Save use
        /// it, so it stays empty until Initialize runs.
        /// </summary>
        private string _filePath = "";
        private string _fileName = "";
        private string _appDataDir = "";
        /// <summary>
        /// Creates the app-data directory if needed and stores the file name before resolving the
        /// path, because SetTheFilePath reads _fileName and would otherwise combine an empty name.
        /// </summary>
        public void Initialize(string AppDataSavingDirectory, string fileName, string BCprojectDirectory)
        {
            _appDataDir = AppDataSavingDirectory;
            if (!Directory.Exists(_appDataDir))
            {
                Directory.CreateDirectory(_appDataDir);
            }

            _fileName = fileName;
            _filePath = SetTheFilePath(AppDataSavingDirectory, BCprojectDirectory);

            Load();
        }

        /// <summary>
        /// The local _filePath here hides the field; Initialize stores this method's return value
        /// in the field. For example, with a valid project folder that has no settings file yet,
        /// the default is copied into app data if absent, then into the project folder, and the
        /// project path is returned.
        /// </summary>
        private string SetTheFilePath(string AppDataSavingDirectory, string BCprojectDirectory)
        {
            string _filePath = Path.Combine(AppDataSavingDirectory, _fileName);
            if (!File.Exists(_filePath))
            {
                // Used only when the app-data copy is missing: the shipped default file seeds it.
                string defaultFilePath = Path.Combine(FilesOper.DajSciezkeDoPodfolderuAplikacji(), "Settings", _fileName);
                File.Copy(defaultFilePath, (_filePath));
                // If the copy still did not appear, the shipped default is used directly.
                if (!File.Exists(_filePath)) _filePath = defaultFilePath;
            }


            // An empty or missing project folder keeps the app-data (or default) file as the
            // active one.
            if (string.IsNullOrEmpty(BCprojectDirectory) || !Directory.Exists(BCprojectDirectory))
            {
                return _filePath;
            }

            string settingsPath = Path.Combine(BCprojectDirectory, _fileName);
            if (!File.Exists(settingsPath))
            {
                // The project copy starts as a copy of whichever file was chosen above; if it
                // fails to appear, the earlier choice is kept.
                File.Copy(_filePath, (settingsPath));
                if (!File.Exists(settingsPath)) return _filePath;
                else return settingsPath;
            }
            return settingsPath;
        }

        /// <summary>
        /// Row 0 is the header ("Zmienna", "Wartosc"), so values start at row 1, and each property
        /// reads column 1 of a fixed row. The row order must match the order Save writes;
        /// reordering either breaks the other.
        /// </summary>
        public void Load()
        {
            var csvData = FilesOper.ReadCSVfile(_filePath);
            // A null read leaves the current Settings unchanged instead of resetting them.
            if (csvData == null) return;
            Settings.dxUN = HelpMet.ConvertToDouble(csvData[1][1]);
            Settings.dxMove = HelpMet.ConvertToDouble(csvData[2][1]);
            Settings.factorSideSpans = HelpMet.ConvertToDouble(csvData[3][1]);
            Settings.UNasphaltThickness = HelpMet.ConvertToDouble(csvData[4][1]);
            Settings.InitialFoundationDepth = HelpMet.ConvertToDouble(csvData[5][1]);
            Settings.MinimumSoilCover = HelpMet.ConvertToDouble(csvData[6][1]);
            Settings.FoundationDepthStep = HelpMet.ConvertToDouble(csvData[7][1]);
            Settings.PileFI = HelpMet.ConvertToDouble(csvData[8][1]);
            Settings.PileLength = HelpMet.ConvertToDouble(csvData[9][1]);
            Settings.PileSpacing = HelpMet.ConvertToDouble(csvData[10][1]);
            Settings.BearSeatH = HelpMet.ConvertToDouble(csvData[11][1]);
            Settings.ExpJointWidth = HelpMet.ConvertToDouble(csvData[12][1]);
            Settings.BackWallB = HelpMet.ConvertToDouble(csvData[13][1]);
            Settings.WingBottomSlope = HelpMet.ConvertToDouble(csvData[14][1]);
            Settings.FoundationTopSlope = HelpMet.ConvertToDouble(csvData[15][1]);
            Settings.ApproachSlabCantDepth = HelpMet.ConvertToDouble(csvData[16][1]);
            Settings.ApproachSlabCantWidth = HelpMet.ConvertToDouble(csvData[17][1]);
            Settings.ApproachSlabSlope = HelpMet.ConvertToDouble(csvData[18][1]);
            Settings.SeatCorpH = HelpMet.ConvertToDouble(csvData[19][1]);
            Settings.WallFromFundEnd = HelpMet.ConvertToDouble(csvData[20][1]);
            Settings.SlopeBerm = HelpMet.ConvertToDouble(csvData[21][1]);
            Settings.BeamsTSpacing = HelpMet.ConvertToDouble(csvData[22][1]);
            Settings.SteelBeamsSpacing = HelpMet.ConvertToDouble(csvData[23][1]);
        }

        /// <summary>
        /// With no argument it saves the live Settings to the active file; with an instance it
        /// saves that instance to the app-data file instead.
        /// </summary>
        public void Save(AppSettings Editable = null)
        {
            var Save = Editable == null ? Settings : Editable;
            // Each value is formatted with two decimals using the current culture, so 1.234 is
            // stored as "1.23" and precision beyond two places is lost on the next Load.
            var csv = new System.Collections.Generic.List<System.Collections.Generic.List<string>>
            {
                new System.Collections.Generic.List<string> { "Zmienna", "Wartosc" },
                new System.Collections.Generic.List<string> { "dxUN", string.Format("{0:F2}",Save.dxUN) },
                new System.Collections.Generic.List<string> { "dxMove", string.Format("{0:F2}", Save.dxMove) },
                new System.Collections.Generic.List<string> { "factorSideSpans", string.Format("{0:F2}",Save.factorSideSpans) },
                new System.Collections.Generic.List<string> { "UNasphaltThickness", string.Format("{0:F2}", Save.UNasphaltThickness) },
                new System.Collections.Generic.List<string> { "InitialFoundationDepth", string.Format("{0:F2}", Save.InitialFoundationDepth) },
                new System.Collections.Generic.List<string> { "MinimumSoilCover", string.Format("{0:F2}", Save.MinimumSoilCover) },
                new System.Collections.Generic.List<string> { "FoundationDepthStep", string.Format("{0:F2}", Save.FoundationDepthStep) },
                new System.Collections.Generic.List<string> { "PileFI", string.Format("{0:F2}", Save.PileFI) },
                new System.Collections.Generic.List<string> { "PileLength", string.Format("{0:F2}", Save.PileLength) },
                new System.Collections.Generic.List<string> { "PileSpacing", string.Format("{0:F2}", Save.PileSpacing) },
                new System.Collections.Generic.List<string> { "BearSeatH", string.Format("{0:F2}", Save.BearSeatH) },
                new System.Collections.Generic.List<string> { "ExpJointWidth", string.Format("{0:F2}", Save.ExpJointWidth) },
                new System.Collections.Generic.List<string> { "BackWallB", string.Format("{0:F2}", Save.BackWallB) },
                new System.Collections.Generic.List<string> { "WingBottomSlope", string.Format("{0:F2}", Save.WingBottomSlope) },
                new System.Collections.Generic.List<string> { "FoundationTopSlope", string.Format("{0:F2}", Save.FoundationTopSlope) },
                new System.Collections.Generic.List<string> { "ApproachSlabCantDepth", string.Format("{0:F2}", Save.ApproachSlabCantDepth) },
                new System.Collections.Generic.List<string> { "ApproachSlabCantWidth", string.Format("{0:F2}", Save.ApproachSlabCantWidth) },
                new System.Collections.Generic.List<string> { "ApproachSlabSlope", string.Format("{0:F2}", Save.ApproachSlabSlope) },
                new System.Collections.Generic.List<string> { "SeatCorpH", string.Format("{0:F2}", Save.SeatCorpH) },
                new System.Collections.Generic.List<string> { "WallFromFundEnd", string.Format("{0:F2}", Save.WallFromFundEnd) },
                new System.Collections.Generic.List<string> { "SlopeBerm", string.Format("{0:F2}", Save.SlopeBerm) },
                new System.Collections.Generic.List<string> { "BeamsTSpacing", string.Format("{0:F2}", Save.BeamsTSpacing) },
                new System.Collections.Generic.List<string> { "SteelBeamsSpacing", string.Format("{0:F2}", Save.SteelBeamsSpacing) },
            };

            // Only this branch returns early after showing the error; the other branch just shows
            // it.
            if(Editable == null)
            {
                if (!FilesOper.SaveToCSVfile(_filePath,csv,out string error) )
                {
                    MessageBox.Show(error);
                    return;
                }
            }
            else
            {
                // Edited instances go to the app-data file even when the active file is a project
                // copy, and nothing is written if that file does not exist.
                var file_path = Path.Combine(_appDataDir, _fileName);
                if(File.Exists(file_path))
                    if (!FilesOper.SaveToCSVfile(file_path, csv, out string error))
                    {
                        MessageBox.Show(error);
                    }
            }

        }

        /// <summary>
        /// Reads the shipped default file from the application's Settings subfolder, using the same
        /// row layout as Load, into a new object. A null read yields a freshly constructed
        /// AppSettings, and the live Settings are never changed.
        /// </summary>
        public AppSettings LoadDefaultsToNewInstance()
        {
            var casData =FilesOper.ReadCSVfile(Path.Combine(FilesOper.DajSciezkeDoPodfolderuAplikacji(), "Settings", _fileName));
            if (casData == null) return new AppSettings();
            var def = new AppSettings
            {
                dxUN = HelpMet.ConvertToDouble(casData[1][1]),
                dxMove = HelpMet.ConvertToDouble(casData[2][1]),
                factorSideSpans = HelpMet.ConvertToDouble(casData[3][1]),
                UNasphaltThickness = HelpMet.ConvertToDouble(casData[4][1]),
                InitialFoundationDepth = HelpMet.ConvertToDouble(casData[5][1]),
                MinimumSoilCover = HelpMet.ConvertToDouble(casData[6][1]),
                FoundationDepthStep = HelpMet.ConvertToDouble(casData[7][1]),
                PileFI = HelpMet.ConvertToDouble(casData[8][1]),
                PileLength = HelpMet.ConvertToDouble(casData[9][1]),
                PileSpacing = HelpMet.ConvertToDouble(casData[10][1]),
                BearSeatH = HelpMet.ConvertToDouble(casData[11][1]),
                ExpJointWidth = HelpMet.ConvertToDouble(casData[12][1]),
                BackWallB = HelpMet.ConvertToDouble(casData[13][1]),
                WingBottomSlope = HelpMet.ConvertToDouble(casData[14][1]),
                FoundationTopSlope = HelpMet.ConvertToDouble(casData[15][1]),
                ApproachSlabCantDepth = HelpMet.ConvertToDouble(casData[16][1]),
                ApproachSlabCantWidth = HelpMet.ConvertToDouble(casData[17][1]),
                ApproachSlabSlope = HelpMet.ConvertToDouble(casData[18][1]),
                SeatCorpH = HelpMet.ConvertToDouble(casData[19][1]),
                WallFromFundEnd = HelpMet.ConvertToDouble(casData[20][1]),
                SlopeBerm = HelpMet.ConvertToDouble(casData[21][1]),
                BeamsTSpacing = HelpMet.ConvertToDouble(casData[22][1]),
                SteelBeamsSpacing = HelpMet.ConvertToDouble(casData[23][1])
            };

            return def;
        }

        /// <summary>
        /// Passes the instance to Save, so it writes the app-data file and neither the shipped
        /// defaults nor the project copy.
        /// </summary>
        public void SaveDefaultsFromInstance(AppSettings Editable)
        {
            Save(Editable);
        }
    }
}
