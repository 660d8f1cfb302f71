/*
 * Drives two chains of dependent selection lists for road layer groups, each list holding the
 * distinct values still possible given the choices above it. Upper layers go surface, then
 * subbase, then KR; lower layers go KR, then G, then type. Each setter writes its choice into the
 * model and refills the next list, which in turn sets the next choice. One assignment at the top
 * therefore cascades down to a lookup of a layer group by a composed key. The constructor starts
 * both chains once, and the update and cancel commands end editing through one shared callback.
 */
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Obstacles.Road.Models.Layers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace BridgeVarGen.Obstacles.Road.ViewModels.Layers
{
    /// <summary>
    /// Selections are stored on the model rather than here, so this class keeps only the option
    /// lists, the start-up flags and the completion callback.
    /// </summary>
    public class RoadLayersViewModel : ViewModelBase<RoadLayers>
    {
        /// <summary>
        /// Runs OnUpdated, which has the model prepare its data before the completion callback
        /// runs.
        /// </summary>
        public ICommand UpdateCommand { get; set; }
        /// <summary>
        /// Runs OnCancelled, which signals completion without asking the model to prepare data for
        /// saving.
        /// </summary>
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Set to true by update and to false by cancel just before the callback runs, so the
        /// callback can read it to tell which command ended editing.
        /// </summary>
        public bool Updated { get; set; }

        /// <summary>
        /// True only while the constructor runs its first fills. It lets the fill methods keep the
        /// existing model choices instead of jumping to the first option.
        /// </summary>
        private bool firstLoad;
        /// <summary>
        /// When true, the first cascade re-applies the selections already in the model. When false,
        /// it picks the first option at every level, as later refills always do.
        /// </summary>
        private readonly bool _takeExistingDataAtStart;

        #region Fill data
        /// <summary>
        /// Maps each surface name that appears in the list to the short code used in upper layer
        /// keys. GiveKey indexes it, so it must be filled before any upper selection is made.
        /// </summary>
        Dictionary<string, string> SurfaceTranslation { get; set; }
        #region UpperLayers
        private ObservableCollection<string> _upperSurface_CBox_list;
        public ObservableCollection<string> UpperSurface_CBox_list
        {
            get { return _upperSurface_CBox_list; }
            set
            {
                _upperSurface_CBox_list = value;
                NotifyChange(nameof(UpperSurface_CBox_list));
            }
        }
        private ObservableCollection<string> _upperSubbase_CBox_list;
        public ObservableCollection<string> UpperSubbase_CBox_list
        {
            get { return _upperSubbase_CBox_list; }
            set
            {
                _upperSubbase_CBox_list = value;
                NotifyChange(nameof(UpperSubbase_CBox_list));
            }
        }
        private ObservableCollection<string> _upperKR_CBox_list;
        public ObservableCollection<string> UpperKR_CBox_list
        {
            get { return _upperKR_CBox_list; }
            set
            {
                _upperKR_CBox_list = value;
                NotifyChange(nameof(UpperKR_CBox_list));
            }
        }
        /// <summary>
        /// Setting a surface refills the subbase list with the subbases of that surface, which then
        /// sets CurrentSubbase and continues the cascade.
        /// </summary>
        public string CurrentSurface
        {
            get { return Model.CurrentSurface; }
            set
            {
                Model.CurrentSurface = value;
                NotifyChange(nameof(CurrentSurface));
                FillUniqeCboxData_Subbase_forSurfaceUpper(CurrentSurface);

            }
        }
        /// <summary>
        /// Refills the KR list from the entries that match both the current surface and this
        /// subbase.
        /// </summary>
        public string CurrentSubbase
        {
            get { return Model.CurrentSubbase; }
            set
            {
                Model.CurrentSubbase = value;
                NotifyChange(nameof(CurrentSubbase));
                FillUniqeCboxData_KR_forSubbaseUpper(CurrentSurface, CurrentSubbase);

            }
        }
        /// <summary>
        /// Last upper level: instead of refilling a list, it looks up the upper layer group for the
        /// three choices.
        /// </summary>
        public string CurrentUpperKR
        {
            get { return Model.CurrentUpperKR; }
            set
            {
                Model.CurrentUpperKR = value;
                NotifyChange(nameof(CurrentUpperKR));
                SetCurrentLayersGroup(lower: false);
            }
        }
        /// <summary>
        /// Null when no group matches the current upper choices.
        /// </summary>
        public SingleLayersGroup CurrentUpperLayersGroup
        {
            get { return Model.CurrentUpperLayersGroup; }
            set
            {
                Model.CurrentUpperLayersGroup = value;
                NotifyChange(nameof(CurrentUpperLayersGroup));
            }
        }
        #endregion
        #region LowerLayers
        private ObservableCollection<string> _lowerKR_CBox_list;
        public ObservableCollection<string> LowerKR_CBox_list
        {
            get { return _lowerKR_CBox_list; }
            set
            {
                _lowerKR_CBox_list = value;
                NotifyChange(nameof(LowerKR_CBox_list));
            }
        }
        private ObservableCollection<string> _lowerG_CBox_list;
        public ObservableCollection<string> LowerG_CBox_list
        {
            get { return _lowerG_CBox_list; }
            set
            {
                _lowerG_CBox_list = value;
                NotifyChange(nameof(LowerG_CBox_list));
            }
        }
        private ObservableCollection<string> _lowerType_CBox_list;
        public ObservableCollection<string> LowerType_CBox_list
        {
            get { return _lowerType_CBox_list; }
            set
            {
                _lowerType_CBox_list = value;
                NotifyChange(nameof(LowerType_CBox_list));
            }
        }
        /// <summary>
        /// Top of the lower chain; refills the G list with the values found for this KR.
        /// </summary>
        public string CurrentLowerKR
        {
            get { return Model.CurrentLowerKR; }
            set
            {
                Model.CurrentLowerKR = value;
                NotifyChange(nameof(CurrentLowerKR));
                FillUniqeCboxData_G_forKRlower(CurrentLowerKR);
            }
        }
        /// <summary>
        /// Refills the type list from the entries that match both the current lower KR and this G.
        /// </summary>
        public string CurrentG
        {
            get { return Model.CurrentG; }
            set
            {
                Model.CurrentG = value;
                NotifyChange(nameof(CurrentG));
                FillUniqeCboxData_Type_forGlower(CurrentLowerKR, CurrentG);

            }
        }

        /// <summary>
        /// Last lower level; resolves the lower layer group for the three choices.
        /// </summary>
        public string CurrentLowerType
        {
            get { return Model.CurrentLowerType; }
            set
            {
                Model.CurrentLowerType = value;
                NotifyChange(nameof(CurrentLowerType));
                SetCurrentLayersGroup(lower: true);

            }
        }
        /// <summary>
        /// Null when no bottom layer entry matches the current lower choices.
        /// </summary>
        public SingleLayersGroup CurrentLowerLayersGroup
        {
            get { return Model.CurrentLowerLayersGroup; }
            set
            {
                Model.CurrentLowerLayersGroup = value;
                NotifyChange(nameof(CurrentLowerLayersGroup));
            }
        }
        #endregion

        #endregion
        /// <summary>
        /// onCompleted is called by both commands. takeExistingDataAtStart decides whether the
        /// model's stored selections survive the first fill.
        /// </summary>
        public RoadLayersViewModel(RoadLayers model, Action onCompleted, bool takeExistingDataAtStart) : base(model)
        {
            firstLoad = true;
            _takeExistingDataAtStart = takeExistingDataAtStart;

            UpdateCommand = new RelayCommand(OnUpdated);
            CancelCommand = new RelayCommand(OnCancelled);

            _onCompleted = onCompleted;

            // Must run before the upper fill, because that cascade ends in GiveKey, which reads
            // the translation dictionary.
            FillSurfaceTranslationDic();

            // Each call fills its top list and, through the setters, every list and group below
            // it. After these two calls both chains agree with the model.
            FillUniqueCboxData_SurfaceUpper();
            FillUniqueCboxData_KRLower();

            // From here on, every refill resets the lower levels to their first option.
            firstLoad = false;
        }
        private readonly Action _onCompleted;


        /// <summary>
        /// Asks the model to collect the chosen layer data for saving, then runs the callback with
        /// Updated already set to true.
        /// </summary>
        void OnUpdated()
        {
            Updated = true;
            Model.FillLayersDataToSave();
            _onCompleted?.Invoke();
        }
        /// <summary>
        /// The setters have already written every selection made while editing into the model.
        /// Cancelling only records Updated as false and runs the callback.
        /// </summary>
        void OnCancelled()
        {
            Updated = false;
            _onCompleted?.Invoke();
        }
        void FillSurfaceTranslationDic()
        {
            SurfaceTranslation = new()
            {
                { "podatna", "P" },
                { "półsztywna", "PS"},
                { "sztywna", "S" }
            };
        }
        /// <summary>
        /// Rebuilds the surface list with each surface once, in the order it first appears among
        /// the upper layer entries. An existing list object is cleared and reused, so bound
        /// controls keep the same collection.
        /// </summary>
        void FillUniqueCboxData_SurfaceUpper()
        {

            if (UpperSurface_CBox_list == null)
                UpperSurface_CBox_list = [];
            else
                UpperSurface_CBox_list.Clear();

            // With no upper layers the list stays empty and no selection is made, so the lower
            // levels of this chain are left as they were.
            if (Model.UpperLayers == null)
                return;

            foreach (var layer in Model.UpperLayers.Values)
            {
                if (!UpperSurface_CBox_list.Contains(layer.Surface))
                    UpperSurface_CBox_list.Add(layer.Surface);
            }
            // An empty list leaves CurrentSurface unchanged and does not refill the subbase list.
            // For example, entries with surfaces sztywna, podatna, sztywna give the list sztywna,
            // podatna and select sztywna unless existing data is kept.
            if (UpperSurface_CBox_list?.Count > 0)
            {
                if (firstLoad)
                {
                    // Assigning the property to itself re-runs the setter, so the stored surface
                    // still refills the subbase list and continues the cascade without being
                    // replaced.
                    if (_takeExistingDataAtStart)
                        CurrentSurface = CurrentSurface;
                    else
                        CurrentSurface = UpperSurface_CBox_list[0];
                }
                else
                    CurrentSurface = UpperSurface_CBox_list[0];
            }
        }
        /// <summary>
        /// Follows the surface fill pattern, filtered to entries whose surface equals the given
        /// one; choosing a subbase continues to the KR list.
        /// </summary>
        void FillUniqeCboxData_Subbase_forSurfaceUpper(string surface)
        {
            if (UpperSubbase_CBox_list == null)
                UpperSubbase_CBox_list = [];
            else
                UpperSubbase_CBox_list.Clear();
            if (Model.UpperLayers == null)
                return;

            // Surface is compared by exact string equality, so a name that differs in spelling or
            // case matches nothing.
            foreach (var layer in Model.UpperLayers.Values.Where(a => a.Surface == surface))
            {
                if (!UpperSubbase_CBox_list.Contains(layer.Subbase))
                    UpperSubbase_CBox_list.Add(layer.Subbase);
            }
            if (UpperSubbase_CBox_list?.Count > 0)
            {
                if (firstLoad)
                {
                    if (_takeExistingDataAtStart)
                        CurrentSubbase = CurrentSubbase;
                    else
                        CurrentSubbase = UpperSubbase_CBox_list[0];
                }
                else
                    CurrentSubbase = UpperSubbase_CBox_list[0];
            }
        }
        /// <summary>
        /// Filters on both surface and subbase; the chosen KR triggers the upper group lookup.
        /// </summary>
        void FillUniqeCboxData_KR_forSubbaseUpper(string surface, string subbase)
        {
            if (UpperKR_CBox_list == null)
                UpperKR_CBox_list = [];
            else
                UpperKR_CBox_list.Clear();
            if (Model.UpperLayers == null)
                return;

            foreach (var layer in Model.UpperLayers.Values.Where(a => a.Surface == surface && a.Subbase == subbase))
            {
                if (!UpperKR_CBox_list.Contains(layer.KR))
                    UpperKR_CBox_list.Add(layer.KR);
            }
            if (UpperKR_CBox_list?.Count > 0)
            {
                if (firstLoad)
                {
                    if (_takeExistingDataAtStart)
                        CurrentUpperKR = CurrentUpperKR;
                    else
                        CurrentUpperKR = UpperKR_CBox_list[0];
                }
                else
                    CurrentUpperKR = UpperKR_CBox_list[0];
            }
        }
        /// <summary>
        /// Top of the lower chain, built from every bottom layer entry with the same dedupe and
        /// selection rules as the upper fills.
        /// </summary>
        void FillUniqueCboxData_KRLower()
        {

            if (LowerKR_CBox_list == null)
                LowerKR_CBox_list = [];
            else
                LowerKR_CBox_list.Clear();
            if (Model.BottomLayers == null)
                return;

            foreach (var layer in Model.BottomLayers.Values)
            {
                if (!LowerKR_CBox_list.Contains(layer.KR))
                    LowerKR_CBox_list.Add(layer.KR);
            }
            if (LowerKR_CBox_list?.Count > 0)
            {
                if (firstLoad)
                {
                    if (_takeExistingDataAtStart)
                        CurrentLowerKR = CurrentLowerKR;
                    else
                        CurrentLowerKR = LowerKR_CBox_list[0];
                }
                else
                    CurrentLowerKR = LowerKR_CBox_list[0];
            }

        }
        /// <summary>
        /// Keeps the G values of entries whose KR equals the given one; selecting one refills the
        /// type list.
        /// </summary>
        void FillUniqeCboxData_G_forKRlower(string KR)
        {
            if (LowerG_CBox_list == null)
                LowerG_CBox_list = [];
            else
                LowerG_CBox_list.Clear();
            if (Model.BottomLayers == null)
                return;

            foreach (var layer in Model.BottomLayers.Values.Where(a => a.KR == KR))
            {
                if (!LowerG_CBox_list.Contains(layer.G))
                    LowerG_CBox_list.Add(layer.G);
            }
            if (LowerG_CBox_list?.Count > 0)
            {
                if (firstLoad)
                {
                    if (_takeExistingDataAtStart)
                        CurrentG = CurrentG;
                    else
                        CurrentG = LowerG_CBox_list[0];
                }
                else
                    CurrentG = LowerG_CBox_list[0];
            }
        }
        /// <summary>
        /// Keeps the types of entries that match both KR and G; selecting one resolves the lower
        /// group.
        /// </summary>
        void FillUniqeCboxData_Type_forGlower(string KR, string G)
        {
            if (LowerType_CBox_list == null)
                LowerType_CBox_list = [];
            else
                LowerType_CBox_list.Clear();
            if (Model.BottomLayers == null)
                return;

            foreach (var layer in Model.BottomLayers.Values.Where(a => a.KR == KR && a.G == G))
            {
                if (!LowerType_CBox_list.Contains(layer.Type))
                    LowerType_CBox_list.Add(layer.Type);
            }
            if (LowerType_CBox_list?.Count > 0)
            {
                if (firstLoad)
                {
                    if (_takeExistingDataAtStart)
                        CurrentLowerType = CurrentLowerType;
                    else
                        CurrentLowerType = LowerType_CBox_list[0];
                }
                else
                    CurrentLowerType = LowerType_CBox_list[0];
            }
        }
        /// <summary>
        /// Builds the dictionary key for the current choices as three parts joined by underscores.
        /// The lower key uses the values as they are. The upper key replaces the surface with its
        /// short code, so surface sztywna, subbase A and KR B give S_A_B. A surface missing from
        /// the translation makes the indexer throw KeyNotFoundException.
        /// </summary>
        string GiveKey(bool lower)
        {
            if (lower)
                return $"{this.CurrentLowerKR}_{this.CurrentG}_{this.CurrentLowerType}";
            else
                return  $"{SurfaceTranslation[this.CurrentSurface]}_{this.CurrentSubbase}_{this.CurrentUpperKR}";
        }
        /// <summary>
        /// Sets the upper or lower group to the model entry under the composed key. The key is
        /// built before the null checks, so the upper surface translation runs even when the
        /// dictionary turns out empty.
        /// </summary>
        void SetCurrentLayersGroup(bool lower)
        {
            string key = GiveKey(lower);
            if (lower)
            {
                // A null or empty dictionary, or a missing key, clears the group to null rather
                // than leaving the previous one selected.
                if (Model.BottomLayers == null || Model.BottomLayers.Count == 0)
                {
                    CurrentLowerLayersGroup = null;
                }
                else
                    if (!Model.BottomLayers.ContainsKey(key))
                    CurrentLowerLayersGroup = null;
                else
                    CurrentLowerLayersGroup = Model.BottomLayers[key];
            }
            else
            {
                if (Model.UpperLayers == null || Model.UpperLayers.Count == 0)
                {
                    CurrentUpperLayersGroup = null;
                }
                else
                    if (!Model.UpperLayers.ContainsKey(key))
                    CurrentUpperLayersGroup = null;
                else
                    CurrentUpperLayersGroup = Model.UpperLayers[key];
            }
              
        }



    }
}
