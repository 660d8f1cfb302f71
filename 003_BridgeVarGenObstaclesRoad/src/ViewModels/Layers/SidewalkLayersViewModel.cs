/*
 * Lets the user pick one upper and one lower sidewalk layer group from the model's UpperLayers and
 * BottomLayers dictionaries using two chains of dependent combo boxes. The upper chain runs KR,
 * then Surface, then Subbase, and the lower chain runs KR, then G, then Type. Each Current setter
 * writes to the model, raises a change notification and refills the next list, which in turn sets
 * the next Current value. The last setter in each chain builds a key and looks up the matching
 * SingleLayersGroup. The update command saves the model's layer data before the completion
 * callback runs, while cancel only runs the callback.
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
    public class SidewalkLayersViewModel : ViewModelBase<RoadLayers>
    {
        /// <summary>
        /// Runs on both update and cancel, so the caller must read Updated to tell the two apart.
        /// </summary>
        private readonly Action _onCompleted;
        private ObservableCollection<string> _upperKR_CBox_list;
        private ObservableCollection<string> _upperSurface_CBox_list;
        private ObservableCollection<string> _upperSubbase_CBox_list;
        private ObservableCollection<string> _lowerKR_CBox_list;
        private ObservableCollection<string> _lowerG_CBox_list;
        private ObservableCollection<string> _lowerType_CBox_list;
        private bool _checkboxTheSameDataIsVisible;
        /// <summary>
        /// Is true only while the constructor runs. Together with _takeExistingDataAtStart it makes
        /// the fill methods keep the model's current selections instead of jumping to the first
        /// list entry.
        /// </summary>
        private bool firstLoad;

        private readonly bool _takeExistingDataAtStart;

        public ICommand UpdateCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        /// <summary>
        /// Is set before _onCompleted runs, so the callback already sees the outcome.
        /// </summary>
        public bool Updated { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Is stored directly on the model, so the choice is saved with the layers data and not on
        /// this view model.
        /// </summary>
        public bool SetTheSameDataToSidewalkRight
        {
            get { return Model.SetTheSameDataToSidewalkRight; }
            set { Model.SetTheSameDataToSidewalkRight = value; NotifyChange(nameof(SetTheSameDataToSidewalkRight)); }
        }
        /// <summary>
        /// Is set from the left flag in the constructor, so the checkbox shows only for the left
        /// sidewalk.
        /// </summary>
        public bool CheckboxTheSameDataIsVisible
        {
            get { return _checkboxTheSameDataIsVisible; }
            set { _checkboxTheSameDataIsVisible = value; NotifyChange(nameof(CheckboxTheSameDataIsVisible)); }
        }

        /// <summary>
        /// Maps a Surface display value to its SurfaceID, taking the first occurrence in
        /// UpperLayers. The upper lookup key uses the ID, not the displayed text. Stays null when
        /// UpperLayers is null.
        /// </summary>
        Dictionary<string, string> SurfaceTranslation { get; set; }


        public ObservableCollection<string> UpperKR_CBox_list { get { return _upperKR_CBox_list; } set { _upperKR_CBox_list = value; NotifyChange(nameof(UpperKR_CBox_list)); } }
        public ObservableCollection<string> UpperSurface_CBox_list { get { return _upperSurface_CBox_list; } set { _upperSurface_CBox_list = value; NotifyChange(nameof(UpperSurface_CBox_list)); } }
        public ObservableCollection<string> UpperSubbase_CBox_list { get { return _upperSubbase_CBox_list; } set { _upperSubbase_CBox_list = value; NotifyChange(nameof(UpperSubbase_CBox_list)); } }

        /// <summary>
        /// A single assignment here runs the whole upper chain. It refills the surface list, which
        /// sets CurrentSurface, which refills the subbase list, which sets CurrentSubbase and
        /// finally resolves CurrentUpperLayersGroup.
        /// </summary>
        public string CurrentUpperKR
        {
            get { return Model.CurrentUpperKR; }
            set
            {
                Model.CurrentUpperKR = value; NotifyChange(nameof(CurrentUpperKR));
                FillUniqeCboxData_Surface_forKRUpper(CurrentUpperKR);
            }
        }
        /// <summary>
        /// Is always paired with the current KR, because surfaces are only unique within one KR.
        /// </summary>
        public string CurrentSurface
        {
            get { return Model.CurrentSurface; }
            set
            {
                Model.CurrentSurface = value; NotifyChange(nameof(CurrentSurface));
                FillUniqeCboxData_Subbase_forSurfaceUpper(CurrentUpperKR, CurrentSurface);
            }
        }
        /// <summary>
        /// Is the end of the upper chain. Only here is the selected group looked up.
        /// </summary>
        public string CurrentSubbase
        {
            get { return Model.CurrentSubbase; }
            set
            {
                Model.CurrentSubbase = value; NotifyChange(nameof(CurrentSubbase));
                SetCurrentLayersGroup(false);
            }
        }

        public SingleLayersGroup CurrentUpperLayersGroup
        {
            get { return Model.CurrentUpperLayersGroup; }
            set { Model.CurrentUpperLayersGroup = value; NotifyChange(nameof(CurrentUpperLayersGroup)); }
        }


        public ObservableCollection<string> LowerKR_CBox_list { get { return _lowerKR_CBox_list; } set { _lowerKR_CBox_list = value; NotifyChange(nameof(LowerKR_CBox_list)); } }
        public ObservableCollection<string> LowerG_CBox_list { get { return _lowerG_CBox_list; } set { _lowerG_CBox_list = value; NotifyChange(nameof(LowerG_CBox_list)); } }
        public ObservableCollection<string> LowerType_CBox_list { get { return _lowerType_CBox_list; } set { _lowerType_CBox_list = value; NotifyChange(nameof(LowerType_CBox_list)); } }

        /// <summary>
        /// Starts the lower chain in the same way as CurrentUpperKR: the G list, then the Type
        /// list, then the group lookup.
        /// </summary>
        public string CurrentLowerKR
        {
            get { return Model.CurrentLowerKR; }
            set
            {
                Model.CurrentLowerKR = value; NotifyChange(nameof(CurrentLowerKR));
                FillUniqeCboxData_G_forKRlower(CurrentLowerKR);
            }
        }
        public string CurrentG
        {
            get { return Model.CurrentG; }
            set
            {
                Model.CurrentG = value; NotifyChange(nameof(CurrentG));
                FillUniqeCboxData_Type_forGlower(CurrentLowerKR, CurrentG);
            }
        }
        /// <summary>
        /// Is the end of the lower chain. It resolves CurrentLowerLayersGroup from BottomLayers.
        /// </summary>
        public string CurrentLowerType
        {
            get { return Model.CurrentLowerType; }
            set
            {
                Model.CurrentLowerType = value; NotifyChange(nameof(CurrentLowerType));
                SetCurrentLayersGroup(true);
            }
        }
        public SingleLayersGroup CurrentLowerLayersGroup
        {
            get { return Model.CurrentLowerLayersGroup; }
            set { Model.CurrentLowerLayersGroup = value; NotifyChange(nameof(CurrentLowerLayersGroup)); }
        }

        /// <summary>
        /// The order here matters. SurfaceTranslation must exist before FillUniqueCboxData_KRUpper,
        /// because that call cascades into GiveKey, which indexes the dictionary. firstLoad is
        /// cleared only after both chains have run, so later user changes reset the dependent
        /// selections to their first entries.
        /// </summary>
        public SidewalkLayersViewModel(RoadLayers model, Action onCompleted, bool takeExistingDataAtStart, bool left) : base(model)
        {
            firstLoad = true;
            _takeExistingDataAtStart = takeExistingDataAtStart;
            // The title text is chosen by the left flag.
            Title = left ? "Definicja warstw nawierzchni chodnika lewego" : "Definicja warstw nawierzchni chodnika prawego";
            CheckboxTheSameDataIsVisible = left;

            UpdateCommand = new RelayCommand(OnUpdated);
            CancelCommand = new RelayCommand(OnCancelled);
            _onCompleted = onCompleted;

            FillSurfaceTranslationDic();

            FillUniqueCboxData_KRUpper();
            FillUniqueCboxData_KRLower();
            firstLoad = false;
        }

        private void OnUpdated()
        {
            Updated = true;
            // The model prepares its data for saving before the caller is told the dialog
            // finished.
            Model.FillLayersDataToSave();
            _onCompleted?.Invoke();
        }

        private void OnCancelled()
        {
            Updated = false;
            _onCompleted?.Invoke();
        }

        private void FillSurfaceTranslationDic()
        {
            // With no upper layers the dictionary is left null. The fill methods then return
            // early, so GiveKey never needs it.
            if (Model.UpperLayers == null) return;

            SurfaceTranslation = new Dictionary<string, string>();
            foreach (var item in Model.UpperLayers.Values)
            {
                if (!SurfaceTranslation.ContainsKey(item.Surface))
                {
                    SurfaceTranslation.Add(item.Surface, item.SurfaceID);
                }
            }
        }

        /// <summary>
        /// Builds the distinct KR values in dictionary enumeration order. For example, groups with
        /// KR A, B, A give the list [A, B].
        /// </summary>
        private void FillUniqueCboxData_KRUpper()
        {
            if (UpperKR_CBox_list == null) UpperKR_CBox_list = new ObservableCollection<string>();
            else UpperKR_CBox_list.Clear();

            if (Model.UpperLayers == null) return;
            foreach (var group in Model.UpperLayers.Values)
            {
                if (!UpperKR_CBox_list.Contains(group.KR)) UpperKR_CBox_list.Add(group.KR);
            }
            // On first load with existing data, the value is assigned to itself. That keeps the
            // model's value but still runs the setter, so the dependent surface and subbase lists
            // get filled. Otherwise the first KR is selected.
            if (UpperKR_CBox_list?.Count > 0)
            {
                if (firstLoad && _takeExistingDataAtStart) CurrentUpperKR = CurrentUpperKR;
                else CurrentUpperKR = UpperKR_CBox_list[0];
            }
        }

        /// <summary>
        /// The list is cleared even when nothing matches. If no group has this KR, the list stays
        /// empty, CurrentSurface keeps its old value and the subbase list is not refilled.
        /// </summary>
        private void FillUniqeCboxData_Surface_forKRUpper(string KR)
        {
            if (UpperSurface_CBox_list == null) UpperSurface_CBox_list = new ObservableCollection<string>();
            else UpperSurface_CBox_list.Clear();

            if (Model.UpperLayers == null) return;
            // Keeps only the surfaces that belong to the given KR. Duplicates are skipped by the
            // Contains check.
            foreach (var group in Model.UpperLayers.Values.Where(a => a.KR == KR))
            {
                if (!UpperSurface_CBox_list.Contains(group.Surface)) UpperSurface_CBox_list.Add(group.Surface);
            }
            if (UpperSurface_CBox_list?.Count > 0)
            {
                if (firstLoad && _takeExistingDataAtStart) CurrentSurface = CurrentSurface;
                else CurrentSurface = UpperSurface_CBox_list[0];
            }
        }

        /// <summary>
        /// Filters on both KR and surface. For example, KR A with surface X lists only the subbases
        /// of groups that carry both values.
        /// </summary>
        private void FillUniqeCboxData_Subbase_forSurfaceUpper(string KR, string surface)
        {
            if (UpperSubbase_CBox_list == null) UpperSubbase_CBox_list = new ObservableCollection<string>();
            else UpperSubbase_CBox_list.Clear();

            if (Model.UpperLayers == null) return;
            foreach (var group in Model.UpperLayers.Values.Where(a => a.KR == KR && a.Surface == surface))
            {
                if (!UpperSubbase_CBox_list.Contains(group.Subbase)) UpperSubbase_CBox_list.Add(group.Subbase);
            }
            if (UpperSubbase_CBox_list?.Count > 0)
            {
                if (firstLoad && _takeExistingDataAtStart) CurrentSubbase = CurrentSubbase;
                else CurrentSubbase = UpperSubbase_CBox_list[0];
            }
        }


        /// <summary>
        /// Works like the upper KR fill but reads BottomLayers and cascades through CurrentLowerKR.
        /// </summary>
        private void FillUniqueCboxData_KRLower()
        {
            if (LowerKR_CBox_list == null) LowerKR_CBox_list = new ObservableCollection<string>();
            else LowerKR_CBox_list.Clear();

            if (Model.BottomLayers == null) return;
            foreach (var group in Model.BottomLayers.Values)
            {
                if (!LowerKR_CBox_list.Contains(group.KR)) LowerKR_CBox_list.Add(group.KR);
            }
            if (LowerKR_CBox_list?.Count > 0)
            {
                if (firstLoad && _takeExistingDataAtStart) CurrentLowerKR = CurrentLowerKR;
                else CurrentLowerKR = LowerKR_CBox_list[0];
            }
        }

        /// <summary>
        /// Lists the distinct G values for the given lower KR and selects one, which refills the
        /// Type list.
        /// </summary>
        private void FillUniqeCboxData_G_forKRlower(string KR)
        {
            if (LowerG_CBox_list == null) LowerG_CBox_list = new ObservableCollection<string>();
            else LowerG_CBox_list.Clear();

            if (Model.BottomLayers == null) return;
            foreach (var group in Model.BottomLayers.Values.Where(a => a.KR == KR))
            {
                if (!LowerG_CBox_list.Contains(group.G)) LowerG_CBox_list.Add(group.G);
            }
            if (LowerG_CBox_list?.Count > 0)
            {
                if (firstLoad && _takeExistingDataAtStart) CurrentG = CurrentG;
                else CurrentG = LowerG_CBox_list[0];
            }
        }

        /// <summary>
        /// Lists the distinct Type values for the KR and G pair. Selecting one ends the lower chain
        /// with a group lookup.
        /// </summary>
        private void FillUniqeCboxData_Type_forGlower(string KR, string G)
        {
            if (LowerType_CBox_list == null) LowerType_CBox_list = new ObservableCollection<string>();
            else LowerType_CBox_list.Clear();

            if (Model.BottomLayers == null) return;
            foreach (var group in Model.BottomLayers.Values.Where(a => a.KR == KR && a.G == G))
            {
                if (!LowerType_CBox_list.Contains(group.Type)) LowerType_CBox_list.Add(group.Type);
            }
            if (LowerType_CBox_list?.Count > 0)
            {
                if (firstLoad && _takeExistingDataAtStart) CurrentLowerType = CurrentLowerType;
                else CurrentLowerType = LowerType_CBox_list[0];
            }
        }

        /// <summary>
        /// Builds the dictionary key from the current selections, separated by underscores. For
        /// example, KR A, surface X with SurfaceID 7 and subbase S give "A_7_S". A lower key built
        /// from null parts becomes "__", which is not empty. The upper key returns null while no
        /// surface is chosen.
        /// </summary>
        private string? GiveKey(bool lower)
        {
            if (lower) return $"{CurrentLowerKR}_{CurrentG}_{CurrentLowerType}";
            if (CurrentSurface == null) return null;
            return $"{CurrentUpperKR}_{SurfaceTranslation[CurrentSurface]}_{CurrentSubbase}";
        }

        /// <summary>
        /// The selected group is set to null when the dictionary is null or empty, or when the
        /// built key is missing. A stale group therefore never stays selected after a combination
        /// that does not exist.
        /// </summary>
        private void SetCurrentLayersGroup(bool lower)
        {
            string? key = GiveKey(lower);
            // Only an upper key can be null here, and that happens before any surface has been
            // chosen.
            if (string.IsNullOrEmpty(key)) return;

            if (lower)
            {
                if (Model.BottomLayers == null || Model.BottomLayers.Count == 0)
                {
                    CurrentLowerLayersGroup = null;
                    return;
                }
                if (!Model.BottomLayers.ContainsKey(key))
                {
                    CurrentLowerLayersGroup = null;
                    return;
                }
                CurrentLowerLayersGroup = Model.BottomLayers[key];
            }
            else
            {
                if (Model.UpperLayers == null || Model.UpperLayers.Count == 0)
                {
                    CurrentUpperLayersGroup = null;
                    return;
                }
                if (!Model.UpperLayers.ContainsKey(key))
                {
                    CurrentUpperLayersGroup = null;
                    return;
                }
                CurrentUpperLayersGroup = Model.UpperLayers[key];
            }
        }
    }
}
