/*
 * Saves and loads a whole project. Save packs a GeneratorModel into a ProjectDto, turning each
 * obstacle into a type-tagged ObstacleDto, and hands it to IDataService. Load either reads a
 * GeneratorModel directly or, in JSON reading mode, reads a ProjectDto, checks its version and
 * rebuilds the model from it. Both update the shared application state through AppStateManager
 * only after the data service call returns, and then post a success notification.
 */
using BridgeVarGen.Models;
using BridgeVarGen.Program.State;
using BridgeVarGen.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace BridgeVarGen.Dto
{
    public class ProjectDto
    {
        /// <summary>
        /// Format version of the file; Load rejects any value above the highest entry in
        /// SupportedVersions.
        /// </summary>
        public int Version { get; set; } = 1;
        public DateTime CreatedDate { get; set; } = DateTime.Now;
        public bool CreatedByBC { get; set; } = false;
        public string? AppVersion { get; set; }

        public InitialData? InitialData { get; set; }
        public List<ObstacleDto> Obstacles { get; set; } = new();
        public TopViewMap? TopViewMapData { get; set; }
        public Levels? LevelsData { get; set; }
    }

    public class ProjectSaveService
    {
        private readonly IDataService _dataService;
        public ProjectSaveService(IDataService dataService)
        {
            _dataService = dataService;
        }
        public void Save(string path, GeneratorModel model)
        {
            Core.CoreValidation.Guard.NotNull(model, "ERR_NULL_REFERENCE", "GeneratorModel jest nullem.", true);
            Core.CoreValidation.Guard.NotNull(_dataService, "ERR_NULL_REFERENCE", "IDataService jest nullem.", true);
            Core.CoreValidation.Guard.NotNullOrWhiteSpace(path,  "ERR_INVALID_PATH", "Ścieżka zapisu jest pusta.", false);

            // Only these model parts are written; bridgesResults does not go into the file.
            ProjectDto dto = new()
            {
                AppVersion = Assembly.GetExecutingAssembly().GetName().Version?.ToString(),
                CreatedByBC = AppStateManager.StateService.State.CreatedByBC,
                InitialData = model.initialData,
                Obstacles = model.obstacles.ObstaclesList
                    .Select(ObstacleMapper.ToDto)
                    .ToList(),
                TopViewMapData = model.topViewMap,
                LevelsData = model.levels
            };
            // The project is marked saved only after the data service returns, so a save that
            // throws leaves IsProjectModified unchanged.
            _dataService.Save(path, dto);
            AppStateManager.StateService.MarkProjectSaved();
            Core.Notifications.NotificationService.Instance.Success("Projekt zapisany.");
        }

        static readonly int[] SupportedVersions = { 1 };

        public GeneratorModel Load(string path)
        {
            // The empty-path check runs only in BridgeCadJSON and JSON modes; other modes pass
            // path straight to the data service.
            if (App.StartupContext.DataReadingMode == Core.Models.DataReading.BridgeCadJSON ||
                App.StartupContext.DataReadingMode == Core.Models.DataReading.JSON)
                Core.CoreValidation.Guard.NotNullOrWhiteSpace(path, "ERR_INVALID_PATH", "Ścieżka pliku jest pusta.", true);


            GeneratorModel model = null!;

            // The ProjectDto layout, with type-tagged obstacles, is read only in
            // JSON mode; the other modes read a GeneratorModel directly.
            if(App.StartupContext.DataReadingMode != Core.Models.DataReading.JSON)
            {
                model = _dataService.Load<GeneratorModel>(path);
            }
            else
            {
                ProjectDto dto = _dataService.Load<ProjectDto>(path);


                // Only an upper bound is checked: with SupportedVersions {1}, version 1 passes and
                // version 2 is rejected.
                Core.CoreValidation.Guard.IsTrue(
                    dto.Version <= SupportedVersions.Max(),
                    "ERR_UNSUPPORTED_PROJECT_VERSION",
                    $"Nieobsługiwana wersja projektu: {dto.Version}",
                    true);

                // CreatedByBC is taken from the file here, overriding the value copied from the
                // startup context.
                AppStateManager.StateService.MarkProjectCreatedByBCfromJsonFileData(dto.CreatedByBC);

                model = new GeneratorModel();
                model.initialData = dto.InitialData;
                // Each ObstacleDto is rebuilt in file order into a new ObservableCollection, which
                // replaces the empty one from the GeneratorModel constructor.
                model.obstacles.ObstaclesList = new(dto.Obstacles.Select(ObstacleFactory.Create));
                model.topViewMap = dto.TopViewMapData;
                // The top view gets its own List copy holding the same obstacle objects, because
                // ObstaclesListFromBC is excluded from JSON and so is not in the file.
                model.topViewMap.ObstaclesListFromBC = model.obstacles.ObstaclesList.ToList();
                model.levels = dto.LevelsData;

            }

            Core.CoreValidation.Guard.NotNull(model, "ERR_INVALID_DATA", "Nie udało się wczytać projektu.", true);

            AppStateManager.StateService.MarkProjectLoaded();
            Core.Notifications.NotificationService.Instance.Success("Projekt wczytany.");
            return model;
        }
    }
}
