/*
 * Presents one road obstacle for editing: the properties read and write the ObstacleRoad model,
 * its RoadsData, sidewalks and trenches, and many setters redraw the obstacle once construction is
 * over. Choosing a road code flows from CurrentRoadType through the RoadsDictionary lookup into
 * CurrentRoadDataFromCbox. From there SetTheCurrentRoadDataObject makes it the model's
 * CurrentRoadData, either directly or, when UsualCS is off, as a copy, and then derives the road
 * type, the cross-section shape and which fields are enabled. The firstLoad and editedLoaded flags
 * are shared by the setters: during construction they suppress most redraws and, in the edited
 * constructor, keep the model's existing current data. Width changes on the road data are watched
 * through PropertyChanged to pull the profile line and crown back inside the carriageway, and the
 * layer dialogs edit deep clones that are copied back only when the dialog reports an update.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Obstacles.Road.Models;
using BridgeVarGen.Obstacles.Road.Models.Layers;
using BridgeVarGen.Obstacles.Road.View.Layers;
using BridgeVarGen.Obstacles.Road.ViewModels.Layers;
using ToastNotifications;
using ToastNotifications.Messages;

namespace BridgeVarGen.Obstacles.Road.ViewModels;

public class RoadObstacleViewModel : ObstacleViewModelBase<ObstacleRoad>
{
    /// <summary>
    /// The RoadsDictionary entry for the road code picked in the combo box, kept apart from the
    /// model's CurrentRoadData, which may be a copy of it.
    /// </summary>
    private SingleRoadData _currentRoadDataFromCBox;
    /// <summary>
    /// Fixed lower and upper limits exposed as read-only properties for binding; nothing in this
    /// class checks values against them.
    /// </summary>
    public double SKmin { get; } = 0;

    public double SKmax { get; } = 1.5;

    public double HSKmin { get; } = 3;

    public double HSKmax { get; } = 5;

    public double RoadIncl_min { get; } = -10;

    public double RoadIncl_max { get; } = 10;

    public double PB_incl_min { get; } = -45;

    public double PB_incl_max { get; } = 45;

    public double OW_min { get; } = 0;

    public double OW_max { get; } = 1.5;

    public double SUN_min { get; } = 0;

    public double SUN_max { get; } = 5;
    
    public double Alt_min { get; } = 0;
    
    public double Alt_max { get; } = 2000;

    /// <summary>
    /// A constant zero exposed for binding, alongside the limits above.
    /// </summary>
    public double valueZero { get; } = 0;

    /// <summary>
    /// Backing fields for enablement flags; each setter below raises a change notification, and
    /// only this class's own logic decides their values.
    /// </summary>
    private bool _roadTypeCBisEnabled;
    private bool _SP3_enabled;
    private bool _SP4_enabled;
    private bool _PA_enabled;
    private bool _roadCheckboxIsEnabled;
    private bool _trenchCheckboxIsEnabled;
    private bool _altitudeIsEnabled;
    /// <summary>
    /// True only while a constructor runs; it stops setters from redrawing, makes
    /// CurrentData_PropertyChanged ignore events, and lets the CurrentRoadData setter place the
    /// profile lines from the road widths.
    /// </summary>
    private bool firstLoad;
    /// <summary>
    /// True only inside the constructor called with edited set; while true, a new combo-box
    /// selection does not replace the model's CurrentRoadData.
    /// </summary>
    private bool editedLoaded;
    /// <summary>
    /// Kept so the accept/cancel callbacks handed to the dialog view models can close the open
    /// modal window.
    /// </summary>
    private RoadLayersView LayersWindow;
    private SidewalkLayersView SidewalkLayersWindow;

    /// <summary>
    /// Builds the view model either for a new obstacle or for one being edited. Only
    /// RestoreDataCommand is created here; the layer-definition and reset commands are not assigned
    /// by this constructor.
    /// </summary>
    public RoadObstacleViewModel(ObstacleRoad model, bool edited) : base(model, null)
    {
        firstLoad = true;
        editedLoaded = edited;
        RestoreDataCommand = new RelayCommand(OnRestoreData);

        ProgramWorkingMode = model.ProgramWorkingMode;

        // Altitude can be edited only in the generator mode.
        AltitudeIsEnabled = ProgramWorkingMode == ProgramMode.BridgeGenerator;

        // Every constructor registers the road text-box binding provider for ObstacleType.Road.
        TextBoxBindingProviderFactory.Register(ObstacleType.Road, () => new RoadTextBoxBindingProvider());

        if(!edited) //Edytowana nie ma tych danych - pójdą one na samym końcu.
        {
            // With UsualCS true, its setter runs SetTheCurrentRoadDataObject while the combo-box
            // data is still null, so CurrentRoadData becomes null and the next line picks
            // RoadTypes[0]; with UsualCS false that method returns early and the model's existing
            // road data keeps its KOD.
            UsualCS = model.UsualCS; //Musi tu być zanim zostanie wykonany warunek na null-a w RoadTypes.
                                     //To dlatego, bo wtedy sprawdzane byłoby od razu CurrentRoadData - i nigdy by się nie zrobiło null,
                                     //więc nie przypisał byś sobie pierwszego drogi z listy w zmiennej CurrentRoadType
            if (RoadTypes != null && Model.RoadsData.CurrentRoadData == null) CurrentRoadType = RoadTypes[0]; //domyślna droga w comboboksie (pierwsza)
            else CurrentRoadType = Model.RoadsData.CurrentRoadData.KOD;

            SidewalkLeft = model.SidewalkLeft;
            SidewalkRight = model.SidewalkRight;
            TrenchLeft = model.TrenchLeft;
            TrenchRight = model.TrenchRight;
            //Budowa
        }
        else
        {
            // editedLoaded is still true here, so this only refreshes the combo-box data and the
            // combo-box enablement, leaving the model's CurrentRoadData as it was.
            CurrentRoadDataFromCbox = Model.RoadsData.RoadsDictionary[CurrentRoadType]; //Potrzebne w przypadku, gdy edytowana nie tworzy nowego obiektu
            //Utrzymanie - wszystko jest w tym samym obiekcie - nie przypisujemy zewn, więc nie musimy przypisywać
        }

        // Hooks redraw handlers only after all data is in place, then both flags are lowered so
        // later edits redraw normally.
        InitializeRedrawingDispatchers();
        editedLoaded = false;
        firstLoad = false;
    }

    public ICommand RestoreDataCommand { get; set; }

    public ICommand ResetLayersDataCommand { get; set; }

    public ICommand OpenLayersDefinitionCommand { get; }

    public ICommand OpenSidewalkLeftLayersDefinitionCommand { get; }

    public ICommand OpenSidewalkRightLayersDefinitionCommand { get; }

    #region Start
    /// <summary>
    /// Switching between the usual and the detailed cross-section rebuilds the current road data
    /// from the combo-box selection and updates whether the road-type combo box can be used.
    /// </summary>
    public bool UsualCS
    {
        get { return Model.UsualCS; }
        set
        {
            Model.UsualCS = value;
            NotifyChange("UsualCS");
            SetTheCurrentRoadDataObject();
            RoadTypeCBisEnabled = CheckIfRoadTypesIsEnabled();
        }
    }

    public ObservableCollection<string> RoadTypes //Typy kategorii i kodów dróg, w przypadku wersji uproszczonej
    {
        get
        {
            return Model.RoadTypes;
        }
        set
        {
            Model.RoadTypes = value;

            NotifyChange("RoadTypes");
        }
    }

    /// <summary>
    /// Setting a code looks it up in RoadsDictionary; an unknown key makes the dictionary indexer
    /// throw.
    /// </summary>
    public string CurrentRoadType
    {
        get
        {
            return Model.CurrentRoadType;
        }
        set
        {
            Model.CurrentRoadType = value;

            NotifyChange("CurrentRoadType");

            //ustawiamy pierwsze, wybrane z listy wszystkie dane wg KOD-ów 
            CurrentRoadDataFromCbox = Model.RoadsData.RoadsDictionary[CurrentRoadType]; //Przypisanie danych KODOWYCH do CurrentRoadData
        }
    }

    /// <summary>
    /// Assigning the same reference returns at once, so repeated selection of one object triggers
    /// nothing further.
    /// </summary>
    public SingleRoadData CurrentRoadDataFromCbox
    {
        get
        {
            return _currentRoadDataFromCBox;
        }
        set
        {
            if (_currentRoadDataFromCBox == value) return; //no change - nothing to do

            _currentRoadDataFromCBox = value;

            //Przypisanie do aktualnych danych.
            if (!editedLoaded) SetTheCurrentRoadDataObject();

            RoadTypeCBisEnabled = CheckIfRoadTypesIsEnabled();
        }
    }

    #endregion

    /// <summary>
    /// Setting the mode updates the model first, and the checkbox flags are then derived from the
    /// stored value.
    /// </summary>
    public ProgramMode ProgramWorkingMode
    {
        get => Model.ProgramWorkingMode;
        set
        {
            Model.ProgramWorkingMode = value;

            // Only the generator mode and the BC mode set the checkbox flags. Any other mode leaves
            // them as they were.
            if (Model.ProgramWorkingMode == ProgramMode.BridgeGenerator) //Utrzymanie - Nie rysujemy przeszkody drogowej
            {
                RoadCheckboxIsEnabled = false;
                TrenchCheckboxIsEnabled = true;
            }

            if (Model.ProgramWorkingMode == ProgramMode.BC_przeszkoda) //Budowa - Rysujemy przeszkodę drogową
            {
                RoadCheckboxIsEnabled = true;
                TrenchCheckboxIsEnabled = false;
            }
        }
    }

    /// <summary>
    /// Aktualny obcięty zestaw danych drogi wybranej w CBoxie.
    /// </summary>
    public SingleRoadData CurrentRoadData //Parameter CurrentRoadData updated on ObstacleRoadView.xaml - ReadyToEdit event
    {
        // Reads straight from the model, so the view always shows what the model holds.
        get
        {
            return Model.RoadsData.CurrentRoadData;
        }
        set
        {
            // The old object is unsubscribed before replacement and the new one subscribed after,
            // so width events come only from the road data currently in use.
            if (Model.RoadsData.CurrentRoadData != value)
            {
                if (Model.RoadsData.CurrentRoadData != null) Model.RoadsData.CurrentRoadData.PropertyChanged -= CurrentData_PropertyChanged;
                
                Model.RoadsData.CurrentRoadData = value;
                NotifyChange("CurrentRoadData");

                // Clamps the profile lines and crown to the new widths before the initial
                // positioning below runs.
                SetCurrentMaxValues();

                if (value != null) value.PropertyChanged += CurrentData_PropertyChanged;
                //RoadImage - K1 or K2 
                if (CurrentRoadData != null && firstLoad)
                {
                    if (RoadCSShape == RoadCrossSectionShape.singleCrossSlope)
                    {
                        RoadProfileLineDx_L = CurrentRoadData.PAL + CurrentRoadData.SPL1;
                        RoadProfileLineDx_R = CurrentRoadData.PAP + CurrentRoadData.SPP1;
                    }
                    else
                        RoadProfileLineDx_L = RoadCrownDx;
                }
            }
        }
    }

    /// <summary>
    /// The sidewalk and trench objects are passed straight through to the model with no
    /// notification or redraw.
    /// </summary>
    public Sidewalk SidewalkLeft
    {
        get => Model.SidewalkLeft;
        set => Model.SidewalkLeft = value;
    }

    public Sidewalk SidewalkRight
    {
        get => Model.SidewalkRight;
        set => Model.SidewalkRight = value;
    }

    public Trench TrenchLeft
    {
        get => Model.TrenchLeft;
        set => Model.TrenchLeft = value;
    }

    public Trench TrenchRight
    {
        get => Model.TrenchRight;
        set => Model.TrenchRight = value;
    }

    /// <summary>
    /// This toggle and the four IsConsidered toggles below redraw only after construction has
    /// finished.
    /// </summary>
    public bool RoadIsConsidered
    {
        get
        {
            return Model.RoadsData.RoadIsConsidered;
        }
        set
        {
            Model.RoadsData.RoadIsConsidered = value;
            NotifyChange("RoadIsConsidered");
            if(!firstLoad) DrawObstacle();
        }
    }

    public bool SidewalkLeftIsConsidered
    {
        get
        {
            return Model.SidewalkLeft.IsConsidered;
        }
        set
        {
            Model.SidewalkLeft.IsConsidered = value;
            NotifyChange("SidewalkLeftIsConsidered");
            if (!firstLoad) DrawObstacle();
        }
    }

    public bool SidewalkRightIsConsidered
    {
        get
        {
            return Model.SidewalkRight.IsConsidered;
        }
        set
        {
            Model.SidewalkRight.IsConsidered = value;
            NotifyChange("SidewalkRightIsConsidered");
            if (!firstLoad) DrawObstacle();
        }
    }

    public bool TrenchLeftIsConsidered
    {
        get
        {
            return Model.TrenchLeft.IsConsidered;
        }
        set
        {
            Model.TrenchLeft.IsConsidered = value;
            NotifyChange("TrenchLeftIsConsidered");
            if (!firstLoad) DrawObstacle();
        }
    }

    public bool TrenchRightIsConsidered
    {
        get
        {
            return Model.TrenchRight.IsConsidered;
        }
        set
        {
            Model.TrenchRight.IsConsidered = value;
            NotifyChange("TrenchRightIsConsidered");
            if (!firstLoad) DrawObstacle();
        }
    }

    /// <summary>
    /// The profile-line and crown positions are clamped against JLtotalWidth and JPtotalWidth in
    /// SetCurrentMaxValues and CurrentData_PropertyChanged.
    /// </summary>
    public double RoadProfileLineDx_L
    {
        get => Model.RoadsData.RoadProfileLineDx_L;
        set
        {
            Model.RoadsData.RoadProfileLineDx_L = value;
            NotifyChange("RoadProfileLineDx_L");
            if (!firstLoad) DrawObstacle();
        }
    }

    public double RoadProfileLineDx_R
    {
        get => Model.RoadsData.RoadProfileLineDx_R;
        set
        {
            Model.RoadsData.RoadProfileLineDx_R = value;
            NotifyChange("RoadProfileLineDx_R");
            if (!firstLoad) DrawObstacle();
        }
    }

    public double RoadCrownDx
    {
        get => Model.RoadsData.RoadCrownDx;
        set
        {
            Model.RoadsData.RoadCrownDx = value;
            NotifyChange("RoadCrownDx");
            if (!firstLoad) DrawObstacle();
        }
    }

    /// <summary>
    /// A dual carriageway cannot keep a crowned shape: this setter switches it to a single cross
    /// slope, and that assignment itself recalculates the crown and redraws. A further redraw
    /// happens here only when UsualCS is off.
    /// </summary>
    public RoadType RoadTypeee
    {
        get => Model.RoadsData.RoadTypeee;
        set
        {
            Model.RoadsData.RoadTypeee = value;
            NotifyChange("RoadTypeee");

            if (RoadTypeee == RoadType.dualCarriageway && RoadCSShape == RoadCrossSectionShape.crowned) RoadCSShape = RoadCrossSectionShape.singleCrossSlope;

            SetRoadCrownDxAndRoadLine();
            if (!UsualCS) DrawObstacle();
        }
    }

    /// <summary>
    /// Unlike most setters, this one redraws even while firstLoad is true.
    /// </summary>
    public RoadCrossSectionShape RoadCSShape
    {
        get => Model.RoadsData.RoadCSShape;
        set
        {
            Model.RoadsData.RoadCSShape = value;
            NotifyChange("RoadCSShape");
            SetRoadCrownDxAndRoadLine();
            DrawObstacle();
        }
    }

    public double RoadInclination_L_L
    {
        get => Model.RoadsData.RoadInclination_L_L;
        set
        {
            Model.RoadsData.RoadInclination_L_L = value;
            NotifyChange("RoadInclination_L_L");
            if (!firstLoad) DrawObstacle();
        }
    }

    public double RoadInclination_L_R
    {
        get => Model.RoadsData.RoadInclination_L_R;
        set
        {
            Model.RoadsData.RoadInclination_L_R = value;
            NotifyChange("RoadInclination_L_R");
            if (!firstLoad) DrawObstacle();
        }
    }

    public double RoadInclination_R
    {
        get => Model.RoadsData.RoadInclination_R;
        set
        {
            Model.RoadsData.RoadInclination_R = value;
            NotifyChange("RoadInclination_R");
            if (!firstLoad) DrawObstacle();
        }
    }

    public double sPBL
    {
        get => Model.RoadsData.sPBL;
        set
        {
            Model.RoadsData.sPBL = value;
            NotifyChange("sPBL");
            if (!firstLoad) DrawObstacle();
        }
    }

    public double sPBP
    {
        get => Model.RoadsData.sPBP;
        set
        {
            Model.RoadsData.sPBP = value;
            NotifyChange("sPBP");
            if (!firstLoad) DrawObstacle();
        }
    }

    /// <summary>
    /// Backing properties for view enablement; their values are set by CheckIfRoadTypesIsEnabled,
    /// SetIf_SP3_SP4_PA_areEnabled, ProgramWorkingMode and the constructor.
    /// </summary>
    public bool RoadTypeCBisEnabled
    {
        get
        {
            return _roadTypeCBisEnabled;
        }
        set
        {
            _roadTypeCBisEnabled = value;

            NotifyChange("RoadTypeCBisEnabled");
        }
    }

    public bool SP3_enabled
    {
        get
        {
            return _SP3_enabled;
        }
        set
        {
            _SP3_enabled = value;

            NotifyChange("SP3_enabled");
        }
    }

    public bool SP4_enabled
    {
        get
        {
            return _SP4_enabled;
        }
        set
        {
            _SP4_enabled = value;

            NotifyChange("SP4_enabled");
        }
    }

    public bool PA_enabled
    {
        get
        {
            return _PA_enabled;
        }
        set
        {
            _PA_enabled = value;

            NotifyChange("PA_enabled");
        }
    }

    public bool RoadCheckboxIsEnabled
    {
        get
        {
            return _roadCheckboxIsEnabled;
        }
        set
        {
            _roadCheckboxIsEnabled = value;

            NotifyChange("RoadCheckboxIsEnabled");
        }
    }

    public bool TrenchCheckboxIsEnabled
    {
        get
        {
            return _trenchCheckboxIsEnabled;
        }
        set
        {
            _trenchCheckboxIsEnabled = value;

            NotifyChange("TrenchCheckboxIsEnabled");
        }
    }
    
    public bool AltitudeIsEnabled
    {
        get
        {
            return _altitudeIsEnabled;
        }
        set
        {
            _altitudeIsEnabled = value;

            NotifyChange("AltitudeIsEnabled");
        }
    }

    private void OnRestoreData() //RestoreDataCommand
    {
        // Nothing happens without road data, and nothing changes unless the user confirms.
        if (Model.RoadsData == null) return;

        var result = MessageBox.Show("Czy przywrócić domyślne ustawienia przeszkody drogowej?", "Przywracanie domyślnych ustawień",
                                      MessageBoxButton.YesNo, MessageBoxImage.Question); //Czy na pewno przywrócić wartości domyślne?

        if (result == MessageBoxResult.Yes)
        {
            Model.RoadsData.RestoreRoadData(); //Domyślne wartości
            // Reassigning the same code repeats the dictionary lookup; the restored entry reaches
            // CurrentRoadData only if it is a different object, because CurrentRoadDataFromCbox
            // ignores the same reference.
            var temp = CurrentRoadType;
            CurrentRoadType = temp; //Ustawienie orginalnej wartości
            // RestoreRoadData set the inclinations on the model; the input panel reads them again.
            NotifyChange("RoadInclination_L_L");
            NotifyChange("RoadInclination_L_R");
            NotifyChange("RoadInclination_R");
        }
    }

    /// <summary>
    /// After confirmation, clears the layer data of the carriageway and of both sidewalks, skipping
    /// any that is null, then redraws.
    /// </summary>
    private void OnResetLayersData()
    {
        var result = MessageBox.Show("Czy usunąć ustalone dane wszystkich nawierzchni?", "Przywracanie domyślnych ustawień",
                                      MessageBoxButton.YesNo, MessageBoxImage.Question); //Czy na pewno przywrócić wartości domyślne?

        if (result == MessageBoxResult.Yes)
        {
            if (Model.RoadLayerss != null) Model.RoadLayerss.ResetAndRemoveCurrentData(); //Zwalniamy dane nawierzchni jezdni
            if (Model.SidewalkLeftLayers != null) Model.SidewalkLeftLayers.ResetAndRemoveCurrentData(); //Zwalniamy lewY chodnik
            if (Model.SidewalkRightLayers != null) Model.SidewalkRightLayers.ResetAndRemoveCurrentData(); //Zwalniamy prawy chodnik

            DrawObstacle(); //przerysowujemy, żeby nie lagowała wizualizacja - w czasie rozwiązywania błędów to dodano
        }
    }

    /// <summary>
    /// The dialog edits a deep clone, so cancelling leaves the model untouched. ShowDialog blocks
    /// until OnAcceptOrCancel_RoadLayers closes the window, and the clone is copied back only when
    /// the view model reports Updated.
    /// </summary>
    private void OnOpenLayersDefinition()
    {
        var realModel = Model.RoadLayerss;
        var clone = FastDeepCloner.DeepCloner.Clone(Model.RoadLayerss);
        // Colours are assigned again on the clone before it is shown, as the method name states,
        // after deep cloning.
        clone.AssignColorsToLayersAfterDeepClone();

        bool defaultBounds = clone.CheckIfToFillFromExistingDataAtStart();
        var viewmodel = new RoadLayersViewModel(clone, OnAcceptOrCancel_RoadLayers, defaultBounds);

        LayersWindow = new RoadLayersView() { DataContext = viewmodel};
        LayersWindow.ShowDialog();

        if(viewmodel.Updated) clone.CopyToOriginal(realModel);

        // The obstacle is redrawn whether the dialog was accepted or cancelled.
        DrawObstacle();
    }

    private void OnOpenSidewalkLeftLayersDefinition()
    {
        SidewalkLayersEditing(true); //true - left sidewalk
    }
    private void OnOpenSidewalkRightLayersDefinition()
    {
        SidewalkLayersEditing(false);
    }

    /// <summary>
    /// Same clone-edit-copy-back flow as the road layers, with left selecting which sidewalk's
    /// layers are used.
    /// </summary>
    private void SidewalkLayersEditing(bool left)
    {
        RoadLayers realModel = null; 
        RoadLayers clone = null; 
        if(left)
        {
            realModel = Model.SidewalkLeftLayers;
            clone = FastDeepCloner.DeepCloner.Clone(Model.SidewalkLeftLayers);
        }
        else
        {
            realModel = Model.SidewalkRightLayers;
            clone = FastDeepCloner.DeepCloner.Clone(Model.SidewalkRightLayers);
        }

        clone.AssignColorsToLayersAfterDeepClone();

        bool defaultBounds = clone.CheckIfToFillFromExistingDataAtStart();
        var viewmodel = new SidewalkLayersViewModel(clone, OnAcceptOrCancel_SidewalkLayers, defaultBounds, left);

        SidewalkLayersWindow= new SidewalkLayersView() { DataContext = viewmodel};
        SidewalkLayersWindow.ShowDialog();

        if (viewmodel.Updated)
        {
            clone.CopyToOriginal(realModel);

            // When editing the left sidewalk and the dialog asks for it, the same clone is also
            // copied into the right sidewalk, whose saved sums are then recalculated.
            if(left && viewmodel.SetTheSameDataToSidewalkRight)
            {
                RoadLayers rigthSidewalk = Model.SidewalkRightLayers;
                clone.CopyToOriginal(rigthSidewalk); //set same data
                rigthSidewalk.FillLayersDataToSave(); //calculate data sum
            }
        }

        DrawObstacle();
    }

    private void OnAcceptOrCancel_RoadLayers()
    {
        LayersWindow?.Close();
    }

    private void OnAcceptOrCancel_SidewalkLayers()
    {
        SidewalkLayersWindow?.Close();
    }

    /// <summary>
    /// Full constructor that also wires every command. UsualCS is forced to true first, which
    /// clears the model's current road data because no combo-box selection exists yet. So whenever
    /// RoadTypes is present, the first road type is selected.
    /// </summary>
    public RoadObstacleViewModel(ObstacleRoad model, Notifier notifier = null) : base(model, notifier)
    {
        firstLoad = true;
        editedLoaded = false; //Obecny INSTANCE uruchamiany tylko dla budowy, nie może tworzyć nowych obiektów - tylko edited!
        RestoreDataCommand = new RelayCommand(OnRestoreData);
        ResetLayersDataCommand = new RelayCommand(OnResetLayersData);
        OpenLayersDefinitionCommand = new RelayCommand(OnOpenLayersDefinition);
        OpenSidewalkLeftLayersDefinitionCommand = new RelayCommand(OnOpenSidewalkLeftLayersDefinition);
        OpenSidewalkRightLayersDefinitionCommand = new RelayCommand(OnOpenSidewalkRightLayersDefinition);

        TextBoxBindingProviderFactory.Register(ObstacleType.Road, () => new RoadTextBoxBindingProvider());

        UsualCS = true;

        // The mode is applied after UsualCS, so the checkbox flags reflect the model's mode.
        ProgramWorkingMode = model.ProgramWorkingMode;

        if (RoadTypes != null && Model.RoadsData.CurrentRoadData == null) CurrentRoadType = RoadTypes[0]; //domyślna droga w comboboksie (pierwsza)
        else CurrentRoadType = Model.RoadsData.CurrentRoadData.KOD;

        SidewalkLeft = model.SidewalkLeft;
        SidewalkRight = model.SidewalkRight;
        TrenchLeft = model.TrenchLeft;
        TrenchRight = model.TrenchRight;

        InitializeRedrawingDispatchers();
        firstLoad = false;
    }


    ///<summary>
    ///Constructor only for GetEditedData()
    ///</summary>
    public RoadObstacleViewModel(ObstacleRoad model, int fakeArg) : base(model, null)
    {
        firstLoad = true;
        editedLoaded = false;

        RestoreDataCommand = new RelayCommand(OnRestoreData);
        ResetLayersDataCommand = new RelayCommand(OnResetLayersData);
        OpenLayersDefinitionCommand = new RelayCommand(OnOpenLayersDefinition);
        OpenSidewalkLeftLayersDefinitionCommand = new RelayCommand(OnOpenSidewalkLeftLayersDefinition);
        OpenSidewalkRightLayersDefinitionCommand = new RelayCommand(OnOpenSidewalkRightLayersDefinition);

        TextBoxBindingProviderFactory.Register(ObstacleType.Road, () => new RoadTextBoxBindingProvider());

        ProgramWorkingMode = model.ProgramWorkingMode;

        SidewalkLeft = model.SidewalkLeft;
        SidewalkRight = model.SidewalkRight;
        TrenchLeft = model.TrenchLeft;
        TrenchRight = model.TrenchRight;

        InitializeRedrawingDispatchers();
        firstLoad = false;
    }
    /// <summary>
    /// Removing a handler before adding it keeps one subscription per object even if this runs more
    /// than once; removing a handler that is not attached has no effect. Any property change on the
    /// road data, sidewalks or trenches reaches CurrentData_PropertyChanged.
    /// </summary>
    private void InitializeRedrawingDispatchers()
    {
        //pomiary pasa drogowego - umożliwia redraw
        if (Model.RoadsData.CurrentRoadData != null)
        {
            Model.RoadsData.CurrentRoadData.PropertyChanged -= CurrentData_PropertyChanged;
            Model.RoadsData.CurrentRoadData.PropertyChanged += CurrentData_PropertyChanged;
        }

        if (Model.SidewalkLeft != null)
        {
            Model.SidewalkLeft.PropertyChanged -= CurrentData_PropertyChanged;
            Model.SidewalkLeft.PropertyChanged += CurrentData_PropertyChanged;
        }

        if (Model.SidewalkRight != null)
        {
            Model.SidewalkRight.PropertyChanged -= CurrentData_PropertyChanged;
            Model.SidewalkRight.PropertyChanged += CurrentData_PropertyChanged;
        }

        if (Model.TrenchLeft != null)
        {
            Model.TrenchLeft.PropertyChanged -= CurrentData_PropertyChanged;
            Model.TrenchLeft.PropertyChanged += CurrentData_PropertyChanged;
        }

        if (Model.TrenchRight != null)
        {
            Model.TrenchRight.PropertyChanged -= CurrentData_PropertyChanged;
            Model.TrenchRight.PropertyChanged += CurrentData_PropertyChanged;
        }
    }

    /// <summary>
    /// In usual mode the dictionary entry itself becomes the current data. Otherwise a new
    /// SingleRoadData receives its values, so edits do not alter the dictionary entry. Road type
    /// must be set before the cross-section shape, because GiveStandardRoadCS takes RoadTypeee.
    /// </summary>
    private void SetTheCurrentRoadDataObject() //Wywoływane jednokrotnie przy Edited i uruchamiane przez UsualCS dla Insta wszystko inne!
    {
        if (UsualCS)
        {
            CurrentRoadData = CurrentRoadDataFromCbox;
        }
        else //Jeśli nie jest wyświetlany uproszczony widok, należy uaktualniś INSTANCE czy wybrano inny typ drogi i pokazać resztę danych
        {
            if (CurrentRoadDataFromCbox == null) return;

            SingleRoadData data = new SingleRoadData();
            CurrentRoadDataFromCbox.CopyToOriginal(data);

            // The copy takes the Borders object from UnusualRoadData, so every detailed-mode copy
            // shares that same Borders instance.
            data.Borders = Model.RoadsData.UnusualRoadData.Borders; //Borders cant be copying in this way (as a reference):

            //Ustawiamy
            CurrentRoadData = data; //Przypisanie dleko do aktualnej drogi  
        }

        SetRoadType(); //drogę dwujezdniową/jednojezdniową/rondo wg kodu drogi w CurrentRoadData
        SetRoadCSShape(); //Ustawienie kształtu przekroju dla wybranej drogi wg zastępczej wartości dla KELAS
        SetIf_SP3_SP4_PA_areEnabled();
        DrawObstacle();
    }

    /// <summary>
    /// Assigning through the property runs the RoadTypeee setter, including its
    /// crowned-to-single-slope correction.
    /// </summary>
    private void SetRoadType() //ustawia od razu ROAD-TYPE EE wg danych (ale nie w comboboxie
    {
        if (CurrentRoadData == null) return;
        this.RoadTypeee = CurrentRoadData.GiveRoadType();
    }

    private void SetRoadCSShape()
    {
        if (CurrentRoadData == null) return;
        this.RoadCSShape = CurrentRoadData.GiveStandardRoadCS(RoadTypeee);
    }

    /// <summary>
    /// Only for a crowned dual carriageway: the crown goes to OZL + SPL1, e.g. 2.0 + 0.5 = 2.5, and
    /// the left profile line follows it.
    /// </summary>
    private void SetRoadCrownDxAndRoadLine()
    {
        if (RoadTypeee == RoadType.dualCarriageway && RoadCSShape == RoadCrossSectionShape.crowned)
        {
            if(CurrentRoadData != null) //Przed przypisaniem wartości CurrentRoadType do combobox - nie musi być null 
            {
                RoadCrownDx = CurrentRoadData.OZL + CurrentRoadData.SPL1;
                RoadProfileLineDx_L = RoadCrownDx;
            }
        }
    }

    /// <summary>
    /// Clamps without rounding: a profile line wider than its carriageway is set to that width, and
    /// a crown beyond JLtotalWidth moves to half of it, e.g. width 6.0 and crown 6.5 give 3.0. This
    /// check does not depend on the cross-section shape.
    /// </summary>
    private void SetCurrentMaxValues() //Chowane - tylko wew.
    {
        if (this.Model.RoadsData == null) return;

        if (CurrentRoadData == null) return;

        if (RoadProfileLineDx_L > CurrentRoadData.JLtotalWidth)
            RoadProfileLineDx_L = CurrentRoadData.JLtotalWidth;

        if (RoadProfileLineDx_R > CurrentRoadData.JPtotalWidth)
            RoadProfileLineDx_R = CurrentRoadData.JPtotalWidth;

        if (RoadCrownDx > CurrentRoadData.JLtotalWidth)
            RoadCrownDx = (0.5) * CurrentRoadData.JLtotalWidth;
    }

    /// <summary>
    /// The combo box is locked in usual mode; in detailed mode it is unlocked only for road data
    /// whose type is not A or S according to RoadType_is_AorS.
    /// </summary>
    private bool CheckIfRoadTypesIsEnabled()
    {
        if (UsualCS == true) return false; //jeśli pokazane jest uproszczone drogi - tryb uproszczony - comboBox-Disabled (oprócz rond)
        else if (UsualCS == false) //jeśli nie jest pokazanY uproszczONY widok
        {
            if (CurrentRoadData == null) return false;

            bool fromStandard = CurrentRoadData.RoadType_is_AorS();
            return !fromStandard;
        }
        return false;
    }

    /// <summary>
    /// With UsualCS off both SP3 and SP4 are enabled. With it on they depend on LPL, e.g. LPL = 3
    /// enables SP3 but not SP4. PA is enabled only for type A or S roads.
    /// </summary>
    public void SetIf_SP3_SP4_PA_areEnabled()
    {
        if (CurrentRoadData == null) return;

        if (!UsualCS) //Tryb uproszczony - bierzemy wszystko
        {
            SP3_enabled = true;
            SP4_enabled = true;
        }
        else //Tryb szczegółowy - wyłącznie wybrane typy dróg
        {
            SP3_enabled = CurrentRoadData.LPL > 2 ? true : false;
            SP4_enabled = CurrentRoadData.LPL > 3 ? true : false;
        }

        PA_enabled = CurrentRoadData.RoadType_is_AorS() ? true : false;
    }

    /// <summary>
    /// Ignored during construction. For either width, values are compared after rounding to two
    /// decimals, so a line at 7.004 with width 7.00 is left alone while one at 7.5 moves to 7.00.
    /// The crown is halved only for a crowned shape. Every event, matched or not, ends in
    /// InvalidateRedraw.
    /// </summary>
    private void CurrentData_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (firstLoad) return;

        if (e.PropertyName == "JLtotalWidth")
        {
            if (Math.Round(RoadProfileLineDx_L, 2) > Math.Round(CurrentRoadData.JLtotalWidth, 2)) //Obcięcie, gdy niweleta musi być przemieszczona
            {
                RoadProfileLineDx_L = CurrentRoadData.JLtotalWidth;
                
                // The notifier is optional; the null check skips it, and any exception from
                // showing the warning is swallowed so the clamping still stands.
                try //Breaking due to Notesla (for to amany arguments etc)
                {
                    notifier?.ShowWarning("Zmieniono położenie niwelety jezdni");
                }
                catch { }
            }

            if (RoadCSShape == RoadCrossSectionShape.crowned && Math.Round(RoadCrownDx, 2) > Math.Round(CurrentRoadData.JLtotalWidth, 2)) //Obcięcie, gdy wierzchołek
            {
                RoadCrownDx = (0.5) * CurrentRoadData.JLtotalWidth;
                try //Breaking due to Notesla (for to amany arguments etc)
                {
                    notifier?.ShowWarning("Zmieniono położenie wierzchołka jezdni");
                }
                catch { }
            }
        }

        if (e.PropertyName == "JPtotalWidth")
        {
            if (Math.Round(RoadProfileLineDx_R, 2) > Math.Round(CurrentRoadData.JPtotalWidth, 2)) //Obcięcie, gdy niweleta musi być przemieszczona
            {
                RoadProfileLineDx_R = CurrentRoadData.JPtotalWidth;

                try //Breaking due to Notesla (for to amany arguments etc)
                {
                    notifier?.ShowWarning("Zmieniono położenie niwelety jezdni");
                }
                catch { }
            }
        }

        InvalidateRedraw();
    }

    /// <summary>
    /// Returns null when there is no model or road data, an empty list when the dictionary is null,
    /// and otherwise the dictionary keys in its enumeration order.
    /// </summary>
    private ObservableCollection<string> GiveListOfRoadTypes() //Typy kategorii i kodów dróg, w przypadku wersji uproszczonej - Etap - właściwa etura pliku
    {
        ObservableCollection<string> roadsTypes = new ObservableCollection<string>();

        if (Model == null) return null;
        var model = Model; //ObstacleRoad

        if (model.RoadsData == null) return null;
        if (model.RoadsData.RoadsDictionary == null) return roadsTypes;

        foreach (var item in model.RoadsData.RoadsDictionary.Keys) //Keys: Drogi/chodniki/istniejace
        {
            roadsTypes.Add(item);
        }
        return roadsTypes;
    }

    /// <summary>
    /// True only when the first character of the current road's TPR is "2"; missing road data gives
    /// false, and an empty TPR makes Substring throw.
    /// </summary>
    private bool SetIfDividingStripeIsEnabled()
    {
        //Rozridziele na drogi i chodnki

        if (Model.RoadsData == null) return false;

        if (Model.RoadsData.CurrentRoadData == null) return false;

        if (Model.RoadsData.CurrentRoadData.TPR.Substring(0, 1) == "2") return true;

        return false;
    }
}
