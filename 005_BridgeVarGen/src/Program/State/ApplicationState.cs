/*
 * Holds application-wide state as bindable properties: project flags, the current project name,
 * data file paths and the last save time. Each setter stores the value and raises NotifyChange
 * from ViewModelCore so bound views refresh. Most setters return early when the value is
 * unchanged, but CurrentProjectName, WindowDataPath and DrawingDataPath notify on every
 * assignment, even of the same value.
 */
using BridgeVarGen.Core.ViewModels;
using System;

namespace BridgeVarGen.Program.State
{
    public class ApplicationState : ViewModelCore
    {
        private bool _createdByBC = false;
        private bool _isProjectModified = false;
        /// <summary>
        /// Starts non-null, so readers of CurrentProjectName get a string before any project is
        /// named, unlike the two paths below, which stay null until set.
        /// </summary>
        private string _currentProjectName = "Nowy projekt";
        private bool _isBusy = false;
        private bool _hasResults = false;
        private string? _windowDataPath;
        private string? _drawingDataPath;
        private DateTime? _lastSaveTime;

        public bool CreatedByBC 
        {
            get { return _createdByBC; } 
            set 
            {
                // The equality check keeps a binding that writes back the same value from raising
                // a notification and re-triggering anything listening to it.
                if (_createdByBC == value) return;
                _createdByBC = value;
                NotifyChange(nameof(CreatedByBC));
            }
        }
        public bool IsProjectModified 
        {
            get { return _isProjectModified; } 
            set 
            {
                if (_isProjectModified == value) return;
                _isProjectModified = value;
                NotifyChange(nameof(IsProjectModified));
            }
        }
        public string CurrentProjectName 
        {
            get { return _currentProjectName; } 
            set 
            {
                // No equality check here, so assigning the current name again still raises a
                // notification.
                _currentProjectName = value; 
                NotifyChange(nameof(CurrentProjectName)); 
            }
        }
        public bool IsBusy 
        {
            get { return _isBusy; } 
            set 
            {
                if (_isBusy == value) return;
                _isBusy = value;
                NotifyChange(nameof(IsBusy));
            }
        }
        public bool HasResults 
        {
            get { return _hasResults; } 
            set 
            {
                if (_hasResults == value) return;
                _hasResults = value;
                NotifyChange(nameof(HasResults));
            }
        }
        public string? WindowDataPath
        {
            get { return _windowDataPath; }
            set 
            { 
                _windowDataPath = value; 
                NotifyChange(nameof(WindowDataPath)); 
            }
        }
        public string? DrawingDataPath 
        {
            get { return _drawingDataPath; }
            set 
            { 
                _drawingDataPath = value; 
                NotifyChange(nameof(DrawingDataPath)); 
            }
        }
        public DateTime? LastSaveTime 
        { 
            get { return _lastSaveTime; }
            set 
            {
                // Nullable comparison: two nulls are equal, so clearing an already cleared time
                // raises nothing.
                if (_lastSaveTime == value) return;
                _lastSaveTime = value; 
                NotifyChange(nameof(LastSaveTime));
            }
        }

    }
}
