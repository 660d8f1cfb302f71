/*
 * Tracks project status in one ApplicationState: modified, busy and results flags, last save time,
 * data paths and whether the project was created by BC. Each Mark method sets only the fields it
 * touches. The path fields are set only from App.StartupContext.
 */
using System;

namespace BridgeVarGen.Program.State
{
    public class ApplicationStateService
    {
        public ApplicationState State { get; } = new();
        public void InitializeFromStartupContext()
        {
            State.WindowDataPath = App.StartupContext.WindowDataSavingPath;
            State.DrawingDataPath = App.StartupContext.DrawingDataSavingPath;
            State.CreatedByBC = App.StartupContext.CreatedByBC;
        }
        public void MarkProjectCreatedByBCfromJsonFileData(bool createdByBC)
        {
            State.CreatedByBC = createdByBC;
        }
        public void MarkProjectModified()
        {
            State.IsProjectModified = true;
        }
        public void MarkProjectHasNoCurrentResults()
        {
            State.HasResults = false;
        }
        public void MarkProjectSaved()
        {
            State.IsProjectModified = false;
            State.LastSaveTime = DateTime.Now;
        }
        /// <summary>
        /// Loading also clears IsBusy and LastSaveTime, but leaves HasResults and CreatedByBC as
        /// they were.
        /// </summary>
        public void MarkProjectLoaded()
        {
            State.IsProjectModified = false;
            State.IsBusy = false;
            State.LastSaveTime = null;
            State.WindowDataPath = App.StartupContext.WindowDataSavingPath;
            State.DrawingDataPath = App.StartupContext.DrawingDataSavingPath;
        }
        /// <summary>
        /// Reset clears the flags and names the project, but leaves CreatedByBC unchanged.
        /// </summary>
        public void Reset()
        {
            State.IsProjectModified = false;
            State.HasResults = false;
            State.IsBusy = false;
            State.CurrentProjectName = "Nowy projekt";
            State.LastSaveTime = null;
            State.WindowDataPath = App.StartupContext.WindowDataSavingPath;
            State.DrawingDataPath = App.StartupContext.DrawingDataSavingPath;
        }
    }
}
