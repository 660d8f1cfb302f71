using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Errors;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.Notifications;
using BridgeVarGen.Core.Services;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Generator;
using BridgeVarGen.Generator.BridgesData.CSV;
using BridgeVarGen.Generator.Estimation;
using BridgeVarGen.Generator.Models;
using BridgeVarGen.Generator.Services;
using BridgeVarGen.Generator.Services.Report;
using BridgeVarGen.Models;
using BridgeVarGen.Program.State;
using BridgeVarGen.Services.Reports;
using LC_CDM;
using LC_DWGJson.Document;
using LC_Szkicowniki;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;



namespace BridgeVarGen.ViewModels
{
    public class BridgeResultsViewModel : ViewModelBase<BridgeResults>
    {
        #region Fields

        private CadDocument CAD { get; set; }

        private ObservableCollection<IObstacle> ObstaclesList;
        private readonly InitialData InitialData;
        private readonly LevelsViewModel LevelsVM;
        private DraftDesigner draftDesigner;

        readonly IBridgeGenerationService bridgeGenerationService;
        readonly IReportGenerationService reportGenerationService;
        private IReportRenderService raportRenderer;



        public Action ForceRedrawingWhileReport;

        private BridgeSingleVariant _currentBridge;
        private BridgeSingleVariant _currentBridgeFromChosen;
        private bool _currentResults;

        private bool _allBridgeTypes;
        private bool _ifRamMono;
        private bool _ifBelPref;
        private bool _ifRamZesp;
        private bool _ifBelZesp;
        private bool _ifBelKabl;

        private bool _ifAllSpans;
        private bool _if1span;
        private bool _if2spans;
        private bool _if3spans;
        private bool _if4spans;

        private bool _showCenteredPosition;
        private int _currentDxPosition;
        private int _maxSliderDxValue;
        private double _currentUN_Obs_Dist;
        private string _currentDxMeter;

        // postęp generowania wariantów
        private bool _isGenerating;
        private int _generationProgress;
        private CancellationTokenSource _generationCts;

        //dictionary przypisujące wybranym wartościom typ obiektu mostowego, na potrzeby szybkiego filtrowania
        private Dictionary<BridgeType, Func<bool>> _bridgeFlags;

        private int _currentTotalCost;

        #endregion Fields

        #region Commands

        public ICommand GenerateVariantsCommand { get; }
        public ICommand CancelGenerationCommand { get; }

        public ICommand MarkAllBridgesCommand { get; }
        public ICommand MarkAllSpansCommand { get; }

        public ICommand AddBridgeCommand { get; }
        public ICommand RemoveBridgeFromChosenCommand { get; }
        public ICommand DrawChosenBridgeCommand { get; }
        public ICommand ExportBridgeToCadCommand { get; }

        public ICommand GenerateDetailedRaportCommand { get; }
        public ICommand LaunchSpecificGeneratorCommand { get; }
        public ICommand CopyEstimatesToClipboardCommand { get; }
        #endregion Commands

        #region Properties

        public bool ComplexDataChange { get; set; }
        public bool RefrainFromDrawing { get; set; }

        public bool IsGenerating
        {
            get => _isGenerating;
            set
            {
                _isGenerating = value;
                NotifyChange(nameof(IsGenerating));
            }
        }

        public int GenerationProgress
        {
            get => _generationProgress;
            set
            {
                _generationProgress = value;
                NotifyChange(nameof(GenerationProgress));
            }
        }

        /// <summary>
        /// Klasa przechowująca cały wygenerowany zbiór różnorakich wariantów obiektów mostowych
        /// </summary>
        public BridgesData BridgesDataa { get => Model.BridgesDataa; set => Model.BridgesDataa = value; }

        public ObservableCollection<BridgeSingleVariant> ChosenBridges { get => Model.ChosenBridges; set => Model.ChosenBridges = value; }


        /// <summary>
        /// Przefiltrowany zbiór wariantów obiektów mostowch wstawiany do Grida w zaleności od filtra
        /// </summary>
        public ObservableCollection<BridgeSingleVariant> BridgesListToGrid { get; set; }

        public BridgeSingleVariant CurrentBridge
        {
            get => _currentBridge;
            set
            {
                _currentBridge = value;
                NotifyChange(nameof(CurrentBridge));

                //wyliczanie wartości maksymalnej wielkości suwaka przesuwającego bieżący wariant obiektu mostowego
                SetMaxSliderDxValue();

                //aktualizacja rysunku
                if (!RefrainFromDrawing)
                {
                    DrawPicture(center: false, CAD: null);
                }

                //aktualizacja danych pomiarowo-kosztorysowych
                FillDynamicDataForEstimation();
            }
        }

        /// <summary>
        /// Bieżący wariant na liście wybranych obiektów mostowych
        /// </summary>
        public BridgeSingleVariant CurrentBridgeFromChosen
        {
            get => _currentBridgeFromChosen;
            set
            {
                _currentBridgeFromChosen = value;
                NotifyChange(nameof(CurrentBridgeFromChosen));

                //rysowanie z listy wybranych obiektów mostowych
                OnDrawChosenBridge();
            }
        }

        /// <summary>
        /// Flaga ustalająca, czy wyniki są aktualne
        /// </summary>
        public bool CurrentResults
        {
            get => _currentResults;
            set { _currentResults = value; NotifyChange(nameof(CurrentResults)); }
        }

        //flagi określające, które warianty filtrować pod względem typu obiektu mostowego

        public bool AllBridgeTypes
        {
            get => _allBridgeTypes;
            set
            {
                if (_allBridgeTypes != value)
                {
                    _allBridgeTypes = value;
                    NotifyChange(nameof(AllBridgeTypes));

                    // ComplexDataChange suppresses the per-flag filtering in the five setters
                    // below, so the list is rebuilt once instead of up to five times. It is reset
                    // to false afterwards, so a setter used while this flag was already true also
                    // ends with it false.
                    ComplexDataChange = true;
                    ifRamMono = _allBridgeTypes;
                    ifBelPref = _allBridgeTypes;
                    ifRamZesp = _allBridgeTypes;
                    ifBelZesp = _allBridgeTypes;
                    ifBelKabl = _allBridgeTypes;

                    FilterBridgesAndFillTheList();
                    ComplexDataChange = false;
                }
            }
        }

        public bool ifRamMono
        {
            get => _ifRamMono;
            set
            {
                if (_ifRamMono != value)
                {
                    _ifRamMono = value;
                    NotifyChange(nameof(ifRamMono));

                    if (!ComplexDataChange)
                    {
                        FilterBridgesAndFillTheList();
                    }
                }
            }
        }

        public bool ifBelPref
        {
            get => _ifBelPref;
            set
            {
                if (_ifBelPref != value)
                {
                    _ifBelPref = value;
                    NotifyChange(nameof(ifBelPref));

                    if (!ComplexDataChange)
                    {
                        FilterBridgesAndFillTheList();
                    }
                }
            }
        }

        public bool ifRamZesp
        {
            get => _ifRamZesp;
            set
            {
                if (_ifRamZesp != value)
                {
                    _ifRamZesp = value;
                    NotifyChange(nameof(ifRamZesp));

                    if (!ComplexDataChange)
                    {
                        FilterBridgesAndFillTheList();
                    }
                }
            }
        }

        public bool ifBelZesp
        {
            get => _ifBelZesp;
            set
            {
                if (_ifBelZesp != value)
                {
                    _ifBelZesp = value;
                    NotifyChange(nameof(ifBelZesp));

                    if (!ComplexDataChange)
                    {
                        FilterBridgesAndFillTheList();
                    }
                }
            }
        }

        public bool ifBelKabl
        {
            get => _ifBelKabl;
            set
            {
                if (_ifBelKabl != value)
                {
                    _ifBelKabl = value;
                    NotifyChange(nameof(ifBelKabl));

                    if (!ComplexDataChange)
                    {
                        FilterBridgesAndFillTheList();
                    }
                }
            }
        }

        #region Properties dotyczące filtrów etapów obiektu mostowego

        public bool ifAllSpans
        {
            get => _ifAllSpans;
            set
            {
                if (_ifAllSpans != value)
                {
                    _ifAllSpans = value;
                    NotifyChange(nameof(ifAllSpans));
                    // Same batching as in AllBridgeTypes: the four span setters do not refilter,
                    // and one filtering runs at the end.
                    ComplexDataChange = true;
                    if1span = _ifAllSpans;
                    if2spans = _ifAllSpans;
                    if3spans = _ifAllSpans;
                    if4spans = _ifAllSpans;
                    FilterBridgesAndFillTheList();
                    ComplexDataChange = false;
                }
            }
        }

        public bool if1span
        {
            get => _if1span;
            set
            {
                if (_if1span != value)
                {
                    _if1span = value;
                    NotifyChange(nameof(if1span));
                    if (!ComplexDataChange)
                    {
                        FilterBridgesAndFillTheList();
                    }
                }
            }
        }

        public bool if2spans
        {
            get => _if2spans;
            set
            {
                if (_if2spans != value)
                {
                    _if2spans = value;
                    NotifyChange(nameof(if2spans));
                    if (!ComplexDataChange)
                    {
                        FilterBridgesAndFillTheList();
                    }
                }
            }
        }

        public bool if3spans
        {
            get => _if3spans;
            set
            {
                if (_if3spans != value)
                {
                    _if3spans = value;
                    NotifyChange(nameof(if3spans));
                    if (!ComplexDataChange)
                    {
                        FilterBridgesAndFillTheList();
                    }
                }
            }
        }

        public bool if4spans
        {
            get => _if4spans;
            set
            {
                if (_if4spans != value)
                {
                    _if4spans = value;
                    NotifyChange(nameof(if4spans));
                    if (!ComplexDataChange)
                    {
                        FilterBridgesAndFillTheList();
                    }
                }
            }
        }



        #endregion Properties dotyczące filtrów etapów obiektu mostowego

        public bool ShowCenteredPosition
        {
            get => _showCenteredPosition;
            set
            {
                _showCenteredPosition = value;
                NotifyChange(nameof(ShowCenteredPosition));

                //ustawienie wyśrodkowanej pozycji suwaka
                if (_showCenteredPosition)
                {
                    CurrentDxPosition = GiveCenteredDxPosition();
                }
            }
        }
        /// <summary>
        /// Bieżąca pozycja suwaka służąca do przesuwania wariantu obiektu mostowego
        /// </summary>
        public int CurrentDxPosition
        {
            get => _currentDxPosition;
            set
            {
                _currentDxPosition = value;
                NotifyChange(nameof(CurrentDxPosition));

                //wyliczanie bieżącej wartości UN względem przeszkody
                CurrentUN_Obs_Dist = GiveCurrentDistUNObs();

                //wyliczanie bieżącej wartości pozycji metrycznej
                CurrentDxMeter = GiveCurrentDxMeter();

                //aktualizacja rysunku
                DrawPicture(center: false, CAD: null);

                //aktualizacja danych pomiarowo kosztorysowych
                FillDynamicDataForEstimation();
            }
        }

        /// <summary>
        /// Maksymalna wartość pozycji wariantu obiektu mostowego do wpisania w Slider.Max bieżącego wariantu
        /// </summary>
        public int MaxSliderDxValue
        {
            get => _maxSliderDxValue;
            set
            {
                _maxSliderDxValue = value;
                NotifyChange(nameof(MaxSliderDxValue));

                //ustawienie wyśrodkowanej pozycji suwaka
                if (ShowCenteredPosition)
                {
                    CurrentDxPosition = GiveCenteredDxPosition();
                }

                // ustawienie pozycji suwaka na wartość maksymalną wtedy, gdy jego pozycja
                // jest większa niż wartość max tego suwaka
                if (CurrentDxPosition > MaxSliderDxValue)
                {
                    CurrentDxPosition = MaxSliderDxValue;
                }
                else
                {
                    //w przeciwnym wypadku można zaktualizować UN_Obs_Dist i DxMeter
                    CurrentUN_Obs_Dist = GiveCurrentDistUNObs();
                    CurrentDxMeter = GiveCurrentDxMeter();
                }
            }
        }

        /// <summary>
        /// Bieżąca wartość odległości między punktem UN obiektu mostowego a osią przeszkody
        /// </summary>
        public double CurrentUN_Obs_Dist
        {
            get => _currentUN_Obs_Dist;
            set
            {
                _currentUN_Obs_Dist = value;
                NotifyChange(nameof(CurrentUN_Obs_Dist));
            }
        }

        /// <summary>
        /// Bieżąca pozycja DX wyrażona w metrach
        /// </summary>
        public string CurrentDxMeter
        {
            get => _currentDxMeter;
            set
            {
                _currentDxMeter = value;
                NotifyChange(nameof(CurrentDxMeter));
            }
        }


        #region Properties dotyczące danych związanych z wyceną wariantu

        public int CurrentTotalCost
        {
            get => _currentTotalCost;
            set
            {
                _currentTotalCost = value;
                NotifyChange(nameof(CurrentTotalCost));
            }
        }

        public ObservableCollection<EstimateItemBase> EstimateDynamicData { get; set; } = new ObservableCollection<EstimateItemBase>();


        #endregion Properties dotyczące danych związanych z wyceną wariantu

        #endregion Properties





        #region method declarations

        public BridgeResultsViewModel(BridgeResults model, InitialData initialData, ObservableCollection<IObstacle> ObstaclesList, LevelsViewModel LevelsVM) : base(model)
        {
            //utworzenie serwisu do generowania wariantów obiektów mostowych
            bridgeGenerationService = new BridgeGenerationService();
            //utworzenie serwisu do rysowania obrazków reportów
            raportRenderer = new ReportRenderService(new ObstacleReportViewModelFactory(), new ObstacleReportViewFactory(), new UIRenderService());
            //utworzenie serwisu do generowania raportu
            reportGenerationService = new ReportGenerationService(raportRenderer);


            // ComplexDataChange stays true for the whole construction, so the individual flag
            // setters do not refilter one by one; AllBridgeTypes and ifAllSpans still filter once
            // each because they call FilterBridgesAndFillTheList themselves.
            ComplexDataChange = true;
            this.InitialData = initialData;
            this.ObstaclesList = ObstaclesList;
            this.LevelsVM = LevelsVM;

            //scrollwheel do pozycji DX wyłączone
            base.PictureMovesEnabled = false;

            //inicjalizacja poleceń
            GenerateVariantsCommand = new RelayCommand(async () => { await GenerateVariantsAsync(); });
            CancelGenerationCommand = new RelayCommand(OnCancelGeneration);
            MarkAllBridgesCommand = new RelayCommand(OnMarkAllBridges);
            MarkAllSpansCommand = new RelayCommand(OnMarkAllSpans);
            AddBridgeCommand = new RelayCommand(OnAddBridge);
            RemoveBridgeFromChosenCommand = new RelayCommand(OnRemoveBridgeFromChosen);
            DrawChosenBridgeCommand = new RelayCommand(OnDrawChosenBridge);
            ExportBridgeToCadCommand = new RelayCommand(OnExportBridgeToCad);
            GenerateDetailedRaportCommand = new RelayCommand(async () => { await GenerateDetailedRaport(); });
            LaunchSpecificGeneratorCommand = new RelayCommand(OnLaunchSpecificGenerator);
            CopyEstimatesToClipboardCommand = new RelayCommand(OnCopyEstimatesToClipboard);

            //inicjalizacja dictionary powiązującego zaznaczenie checkboxa z odpowiednim typem obiektu mostowego
            Init();

            //inicjalizacja danych
            Model.InitializeBridgesData();

            //wybieramy wszystkie warianty obiektów mostowych do wyświetlenia
            AllBridgeTypes = true;

            //wybieramy wszystkie wartości dotyczące etapu generalnego obiektu mostowego
            ifAllSpans = true;

            //wartość IsGenerating ustawiamy na false
            IsGenerating = false;


            ComplexDataChange = false;
        }

        /// <summary>
        /// Inicjalizacja dictionary powiązującego zaznaczenie checkboxa przeznaczonego do filtrowania z odpowiednim typem obiektu mostowego
        /// </summary>
        public void Init()
        {
            // wskazanie w słowniku, które flagi są powiązane z którym typem obiektu mostowego
            _bridgeFlags = new Dictionary<BridgeType, Func<bool>>
            {
                { BridgeType.RamMono, () => ifRamMono },
                { BridgeType.BelPref, () => ifBelPref },
                { BridgeType.RamZesp, () => ifRamZesp },
                { BridgeType.BelZesp, () => ifBelZesp },
                { BridgeType.BelKabl, () => ifBelKabl }
            };
        }

        /// <summary>
        /// Przekazanie silnikowi rendererującemu wskazań do UI - potrzebne do rysowania obrazków w silniku rendererującym
        /// </summary>
        /// <param name="canvasProvider"></param>
        public void PassCanvasProvider(ICanvasProvider canvasProvider)
        {
            raportRenderer?.PassCanvasProvider(canvasProvider);
        }


        /// <summary>
        /// Metoda uruchamiana w momencie zmiany danych przeszkody lub pojedynczych danych pomocniczych związanych z mostem.
        /// Generuje ostrzeżenie w przypadku, gdy zostałe wcześniej wygenerowane warianty obiektów mostowych
        /// </summary>
        public void OnAnyInputDataChanged()
        {
            if (CurrentResults)
            {
                //ustawienie flagi wyników na false
                CurrentResults = false;

                //wyczyszczenie rezultatów
                BridgesDataa?.ClearCreatedDataWhileInputParametersHasChanged();

                //ustawienie bieżącego rezultatu na null
                CurrentBridge = null;

                DrawPicture(center: true);

                NotificationService.Instance.Warning(message: "Dane wejściowe uległy zmianie. Wygenerowane rezultaty są nieaktualne. Ponów generację");
            }
        }

        /// <summary>
        /// Metoda generuje warianty obiektu mostowego
        /// </summary>
        private async Task GenerateVariantsAsync()
        {
            //jeżeli trwa generacja, wyjdź
            if (IsGenerating)
            {
                return;
            }

            //w przeciwnnym wypadku uruchom generację
            try
            {
                //ustaw flagę IsBusy na true
                AppStateManager.StateService.State.IsBusy = true;

                //ustaw flagę IsGenerating na true
                IsGenerating = true;

                //aktualizuj odpowiednio wartość postępu generowania
                GenerationProgress = 0;

                //wyślij powiadomienie o rozpoczęciu generacji
                NotificationService.Instance.Info(message: "Rozpoczęcie generacji ...");

                //zainicjalizuj obiekt odwołujący się do cancellation token source
                _generationCts = new CancellationTokenSource();

                // przekaż wartość aktualnego postępu
                var progress = new Progress<int>(value => GenerationProgress = value);

                //przeprowadź walidację danych pośrednich wymaganych na potrzeby generacji obiektów mostowych
                Guard.NotNull(InitialData, "ERR_INVALID_STATE", "Brak zdefiniowanych danych wejściowych.");
                // Guard failures are expected to surface as GeneratorException and are handled by
                // the catch below, which clears the grid without rethrowing.
                Guard.NotNull(ObstaclesList, "ERR_INVALID_STATE", "Brak zdefiniowanych przeszkód.");
                Guard.IsTrue(ObstaclesList.Count > 0, "ERR_INVALID_COLLECTION", "Brak zdefiniowanych przeszkód.");
                Guard.NotNull(LevelsVM, "ERR_INVALID_STATE", "Brak zdefiniowanego obiektu LevelsVM");

                //zapakowanie potrzebnych danych na potrzeby generacji wariantów obiektów mostowych
                GenDTO dto = new GenDTO(
                    InitialData.CurrentRoadClass,
                    InitialData.TotalWidth,
                    InitialData.Angle,
                    InitialData.FundType,

                    InitialData.BridgeRoadWidth,
                    InitialData.BridgeSidewalksWidth,
                    InitialData.NrOfBarriers,
                    InitialData.NrOfHandBarriers,
                    InitialData.NrOfBalustrades,
                    InitialData.NrOfAcousticScreens,

                    LevelsVM.P1_minKM,
                    LevelsVM.P1_maxKM,
                    LevelsVM.TerrainLinePoints.listaPkt,
                    LevelsVM.RoadLinePoints,
                    LevelsVM.DesignedTerrainLevel_left,
                    LevelsVM.DesignedTerrainLevel_right,
                    LevelsVM.TerrainDefForOuterSup);

                //wykonaj obliczenia w osobnym wątku
                await Task.Run(() => bridgeGenerationService.GenerateVariants(BridgesDataa, ObstaclesList.ToList(), dto, progress, _generationCts.Token));


                //sprawdzenie, czy po przygotowaniu wszystkich nowych wariantów obiektów mostowych nadal istnieją
                //te warianty, które zostały dodane przez użytkownika na listę wybranych obiektów
                CheckIfAnyOfChosenBridgesAreStillPresentAfterGenerationAndAddThemAgain();

                //wypełnij ObservableCollection wartościami wybranymi z odpowiednich filtrów
                FilterBridgesAndFillTheList();

                //narysuj obiekt
                DrawPicture(center: true);

                //flagę CurrentResults ustaw na true
                CurrentResults = true;

                //postęp generacji ustaw na 100
                GenerationProgress = 100;

                //policz liczbę wygenerowanych obiektów mostowych
                int nrOfGeneratedBridges = BridgesDataa.GiveTotalNumberOfGeneratedBridges();

                //przygotuj treść powiadomienia
                string txt = $"Wygenerowano warianty obiektów mostowych w liczbie: {nrOfGeneratedBridges}";

                //pokaż powiadomienie
                NotificationService.Instance.Success(message: txt);

                //ustaw flagę HasResults w stanie aplikacji na true
                AppStateManager.StateService.State.HasResults = true;
            }
            catch (OperationCanceledException)
            {
                CurrentResults = false;
                GenerationProgress = 0;
                NotificationService.Instance.Warning("Generacja została anulowana.");
                AppStateManager.StateService.MarkProjectHasNoCurrentResults();
            }
            catch (GeneratorException)
            {
                CurrentResults = false;
                AppStateManager.StateService.MarkProjectHasNoCurrentResults();
                BridgesListToGrid.Clear();
            }
            catch (Exception)
            {
                NotificationService.Instance.Error(message: "Błąd krytyczny");
                AppStateManager.StateService.MarkProjectHasNoCurrentResults();
                BridgesListToGrid.Clear();
                // After the cleanup the exception is rethrown; the finally block still resets
                // IsGenerating, IsBusy and the token source.
                throw;
            }
            finally
            {
                //ustaw flagę IsGenerating na false
                IsGenerating = false;

                //usuwanie instancji CancellationToken
                _generationCts?.Dispose();
                _generationCts = null;

                //ustaw flagę IsBusy na false
                AppStateManager.StateService.State.IsBusy = false;

                //oznacz, że stan aplikacji został zmieniony
                AppStateManager.StateService.MarkProjectModified();
            }
        }

        /// <summary>
        /// Anulowanie procesu generacji wariantów
        /// </summary>
        private void OnCancelGeneration()
        {
            _generationCts?.Cancel();
            // The grid is emptied at once, before the background task has actually stopped.
            BridgesListToGrid?.Clear();
        }

        /// <summary>
        /// Metoda zaznaczająca / odznaczająca checkboxy dotyczące typu obiektu mostowego
        /// </summary>
        private void OnMarkAllBridges()
        {
            AllBridgeTypes = !AllBridgeTypes;

            // zmiana wartości AllBridgeTypes w wyniku wcześniejszego przypisania,
            // powoduje wyzwolenie filtrowania wariantów.
            // co jest pożądanym zachowaniem
        }

        /// <summary>
        /// Metoda zaznaczająca / odznaczająca checkboxy dotyczące etapów obiektu mostowego
        /// </summary>
        private void OnMarkAllSpans()
        {
            ifAllSpans = !ifAllSpans;

            // zmiana wartości ifAllSpan w wyniku wcześniejszego przypisania,
            // powoduje wyzwolenie filtrowania wariantów.
            // co jest pożądanym zachowaniem
        }

        /// <summary>
        /// Inicjalizacja listy wariantów obiektów jako wartości użytkownika - spośród wskazanego typu obiektu mostowego i ilości etapów
        /// </summary>
        private void FilterBridgesAndFillTheList()
        {
            //inicjalizacja kolekcji wariantów do wyświetlenia - observable collection
            if (BridgesListToGrid == null)
            {
                BridgesListToGrid = new ObservableCollection<BridgeSingleVariant>();
            }
            else
            {
                BridgesListToGrid.Clear();
            }

            //odczyt listy etapów, dla których chcemy wypełnić obserwable collection
            List<int> spansToFilter = GiveListOfSpansToFilter();

            //odczyt wariantów obiektów mostowych, które chcemy dodać do observable collection - także według typu obiektu mostowego
            List<BridgeSingleVariant> bridgesList = new List<BridgeSingleVariant>();

            // bazowe ID wariantu do rozpoczęcia inkrementacji
            int baseCurrentIDPositionWithinSpan = 1;

            // wypełnienie powyższej listy
            foreach (BridgeType t in Enum.GetValues(typeof(BridgeType)))
            {
                // sprawdzanie, czy dany typ obiektu mostowego został zaznaczony
                if (_bridgeFlags[t]() == true)
                {
                    // Passed by ref, so the callee may advance the running position ID; the extra
                    // increment below then starts the next bridge type one step further, keeping
                    // IDs continuous and distinct across types.
                    IEnumerable<BridgeSingleVariant> filteredVariants = BridgesDataa.GiveListOfBridgeVariantsFromBridgeType(t, spansToFilter, ref baseCurrentIDPositionWithinSpan);
                    if (filteredVariants != null)
                    {
                        bridgesList.AddRange(filteredVariants);
                        // inkrementacja ID pozycji wariantu obiektu mostowego
                        baseCurrentIDPositionWithinSpan++;
                    }
                }
            }

            //przepisanie wariantów z listy bridgesList do observable collection
            if (bridgesList.Count > 0)
            {
                foreach (BridgeSingleVariant b in bridgesList)
                {
                    BridgesListToGrid.Add(b);
                }
            }

            //ustaw bieżący wariant obiektu mostowego jako pierwszy z listy
            CurrentBridge = BridgesListToGrid.Count > 0 ? BridgesListToGrid[0] : null;
        }

        /// <summary>
        /// Pobranie listy wybranych wartości ilości etapów obiektu mostowego do wyfiltrowania wyników
        /// </summary>
        /// <returns></returns>
        private List<int> GiveListOfSpansToFilter()
        {
            List<int> spans = new List<int>();

            if (if1span == true)
            {
                spans.Add(1);
            }
            if (if2spans == true)
            {
                spans.Add(2);
            }
            if (if3spans == true)
            {
                spans.Add(3);
            }
            if (if4spans == true)
            {
                spans.Add(4);
            }

            return spans;
        }

        /// <summary>
        /// Ustawienie wartości max slidera dx, odpowiedzialnego za przesuwanie bieżącego obiektu mostowego
        /// </summary>
        private void SetMaxSliderDxValue()
        {
            //jeżeli obiekt mostowy jest pusty, ustaw maks. wartość slidera na 0
            if (CurrentBridge?.BridgeData?.BridgeSupports?.Count == 0)
            {
                MaxSliderDxValue = 0;
                return;
            }

            //obiekt mostowy nie jest pusty
            Support sup = CurrentBridge?.BridgeData?.BridgeSupports[0];
            //sprawdzenie, czy pierwsze podparcie dźwigarów nie jest puste
            if (sup?.SupportPositions?.Count == 0)
            {
                MaxSliderDxValue = 0;
                return;
            }

            //wyliczenie maksymalnej wartości pozycji DX
            MaxSliderDxValue = sup == null ? 0 : sup.SupportPositions.Count - 1;
        }
        private int GiveCenteredDxPosition()
        {
            // pierwsze sprawdzenia nullabli
            if (CurrentBridge == null || CurrentBridge.BridgeData == null)
            {
                return 0;
            }

            //odczyt List<double> wyników dotyczących pozycjonowania podpór obiektu mostowego
            var list = CurrentBridge.BridgeData.SupportsPositionsScore;
            if (list == null)
            {
                return 0;
            }

            // odczyt indeksu minimalnej wartości zbioru wartości,
            // pochodzących z rozpięcia obiektu mostowego z podporami na różne pozycje.
            // 
            // Aggregate przyjmuje na starcie pierwszy element kolekcji,
            // a następnie porównuje elementy kolekcji i zwraca mniejszy z nich.
            return list.Select((value, index) => new { value, index }).Aggregate((min, current) => (current.value < min.value) ? current : min).index;
        }

        /// <summary>
        /// Odczyt bieżącej wartości odległości pomiędzy punktem UN + 0.5 * Wt obiektu mostowego od osi przeszkody
        /// </summary>
        private double GiveCurrentDistUNObs()
        {
            if (CurrentBridge == null || CurrentBridge?.BridgeData == null)
            {
                return 0;
            }

            int max = CurrentBridge.BridgeData.Dist_UN_Obs_InPositions.Count;
            if (max == 0)
            {
                return 0;
            }

            // A position beyond the list falls back to the first entry rather than throwing.
            if (CurrentDxPosition < max)
            {
                return CurrentBridge.BridgeData.Dist_UN_Obs_InPositions[CurrentDxPosition];
            }
            else
            {
                return CurrentBridge.BridgeData.Dist_UN_Obs_InPositions[0];
            }
        }

        /// <summary>
        /// Odczyt bieżącej wartości pozycji metrycznej DX
        /// </summary>
        private string GiveCurrentDxMeter()
        {
            if (CurrentBridge == null || CurrentBridge?.BridgeData == null)
            {
                return "0";
            }

            // An empty or null support list gives "0"; SetMaxSliderDxValue checks the first case.
            if (CurrentBridge.BridgeData.BridgeSupports == null || CurrentBridge.BridgeData.BridgeSupports.Count == 0)
            {
                return "0";
            }
            Support sup = CurrentBridge.BridgeData.BridgeSupports[0];
            if (sup == null)
            {
                return "0";
            }

            int max = sup.SupportPositions.Count;
            if (max == 0)
            {
                return "0";
            }

            if (CurrentDxPosition < max)
            {
                // The position is mapped to the key at that index in the enumeration order of
                // SupportPositions, which is treated as the slider order.
                return sup.SupportPositions.Keys.ToList()[CurrentDxPosition];
            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// Sprawdzenie, czy po ponownej generacji wariantów istnieją warianty takie, jak te bieżące
        /// </summary>
        private void CheckIfAnyOfChosenBridgesAreStillPresentAfterGenerationAndAddThemAgain()
        {
            if (ChosenBridges == null || ChosenBridges.Count == 0)
            {
                return;
            }

            //lista tymczasowa z wybranymi obiektami mostowymi
            List<BridgeSingleVariant> list = new List<BridgeSingleVariant>();

            //wypełnienie listy tymczasowej
            foreach (BridgeSingleVariant chosenBridge in ChosenBridges)
            {
                //pole tymczasowe przechowujące ID pozycji obiektu mostowego
                int currentDxPosition = 0;

                //poszukiwanie danych o obiekcie mostowym
                IBridgeData data = BridgesDataa.GiveBridgeDataIfStillExistsInVariantsWithPosition(chosenBridge.BridgeData, chosenBridge.CurrentPositionMeters, ref currentDxPosition);
                //jeżeli te dane istnieją, skorzytaj z nich i zbuduj nowy obiekt typu bridgeSingleVariants do wyświetlenia
                if (data != null)
                {
                    BridgeSingleVariant bridgeSingleVariant = new BridgeSingleVariant(chosenBridge, data, currentDxPosition);
                    list.Add(bridgeSingleVariant);
                }
            }

            //wyczyszczenie obserwable collection
            ChosenBridges.Clear();

            //uzupełnienie obserwable collection wartościami tymizeczasowymi
            if (list.Count > 0)
            {
                foreach (BridgeSingleVariant bridgeSingleVariant in list)
                {
                    ChosenBridges.Add(bridgeSingleVariant);
                }
            }
        }

        /// <summary>
        /// Dodawanie do listy wybranych obiektów mostowych
        /// </summary>
        private void OnAddBridge()
        {
            if (CurrentBridge == null || ChosenBridges == null)
            {
                return;
            }


            //sprawdzenie, czy istnieje już w obserwable collection wariant roboczy
            if (ChosenBridges.Any(a => (a.BridgeData.UniqueID == CurrentBridge.BridgeData.UniqueID) && (a.CurrentPositionID == CurrentDxPosition)))
            {
                return;
            }


            BridgeSingleVariant bridgeSingleVariant = new BridgeSingleVariant(CurrentBridge, CurrentDxPosition, CurrentDxMeter);
            ChosenBridges.Add(bridgeSingleVariant);
            // Setting CurrentBridgeFromChosen also triggers OnDrawChosenBridge.
            CurrentBridgeFromChosen = bridgeSingleVariant;
        }

        /// <summary>
        /// Usunięcie wariantu obiektu mostowego z listy wybranych obiektów mostowych
        /// </summary>
        private void OnRemoveBridgeFromChosen()
        {
            if (ChosenBridges == null || CurrentBridgeFromChosen == null)
            {
                return;
            }

            //usunięcie wariantu obiektu mostowego z kolekcji wybranych
            ChosenBridges.Remove(CurrentBridgeFromChosen);

            //ustawienie bieżącego wariantu z kolekcji wybranych jako ostatniego
            if (ChosenBridges.Count > 0)
            {
                // After a removal the selection moves to the last remaining entry, which draws it
                // through the setter.
                CurrentBridgeFromChosen = ChosenBridges.Last();
            }
            else
            {
                CurrentBridgeFromChosen = null;
            }
        }

        /// <summary>
        /// Rysowanie bieżącego wariantu obiektu mostowego wybranego z kolekcji wybranych obiektów mostowych
        /// </summary>
        private void OnDrawChosenBridge()
        {
            if (CurrentBridgeFromChosen == null || BridgesListToGrid == null)
            {
                return;
            }

            //wyłączenie wyśrodkowania
            if (ShowCenteredPosition == true)
            {
                ShowCenteredPosition = false;
            }

            //sprawdzenie, czy istnieje w obserwable collection DataGrida wariant obiektu mostowego zgodny z tym, który wybrano z kolekcji
            //wybranych obiektów mostowych. W przypadku, gdy to prawda - nie trzeba zmieniać ich filtrowania
            BridgeSingleVariant exitingBridge = BridgesListToGrid.FirstOrDefault(a => a.BridgeData.UniqueID == CurrentBridgeFromChosen.BridgeData.UniqueID);

            if (exitingBridge != null)
            {
                //ponieważ ten obiekt mostowy już istnieje, wystarczy, że zmienimy aktualny obiekt i pozycję na podstawie referencji
                //(tzn. jego ID) do obiektu mostowego i bieżącej wartości pozycji DX wybranego obiektu mostowego
                RefrainFromDrawing = true;
                CurrentBridge = exitingBridge;
                RefrainFromDrawing = false;
                CurrentDxPosition = CurrentBridgeFromChosen.CurrentPositionID;
            }
            else
            {
                //ustawiamy filtrowanie zgodnie z typem i liczbą przęseł wybranego obiektu mostowego
                switch (CurrentBridgeFromChosen.BridgeData.Type)
                {
                    case BridgeType.RamMono: if (ifRamMono == false) { ifRamMono = true; } break;
                    case BridgeType.BelPref: if (ifBelPref == false) { ifBelPref = true; } break;
                    case BridgeType.RamZesp: if (ifRamZesp == false) { ifRamZesp = true; } break;
                    case BridgeType.BelZesp: if (ifBelZesp == false) { ifBelZesp = true; } break;
                    case BridgeType.BelKabl: if (ifBelKabl == false) { ifBelKabl = true; } break;
                    default: break;
                }
                switch (CurrentBridgeFromChosen.BridgeData.SpansNr)
                {
                    case 1: if (if1span == false) { if1span = true; } break;
                    case 2: if (if2spans == false) { if2spans = true; } break;
                    case 3: if (if3spans == false) { if3spans = true; } break;
                    case 4: if (if4spans == false) { if4spans = true; } break;
                    default: break;
                }


                //przefiltrowane obiekty najpierw trzeba odnaleźć w istniejącej już kolekcji obserwable
                BridgeSingleVariant temp_filteredByType_BridgeSingleVariant = BridgesListToGrid.FirstOrDefault(a => a.BridgeData.UniqueID == CurrentBridgeFromChosen.BridgeData.UniqueID);
                if (temp_filteredByType_BridgeSingleVariant != null)
                {
                    //ponieważ ten obiekt mostowy już istnieje, wystarczy, że zmienimy aktualny obiekt i pozycję
                    RefrainFromDrawing = true;
                    CurrentBridge = temp_filteredByType_BridgeSingleVariant;
                    RefrainFromDrawing = false;
                    CurrentDxPosition = CurrentBridgeFromChosen.CurrentPositionID;
                }
            }
        }

        /// <summary>
        /// Eksport wariantu obiektu mostowego do programu CAD
        /// </summary>
        private void OnExportBridgeToCad()
        {
            if (CurrentBridgeFromChosen == null || BridgesListToGrid == null || BridgesListToGrid.Count == 0)
            {
                NotificationService.Instance.Warning("Brak aktywnego obiektu na liście wybranych obiektów mostowych. Nie wyeksportowano pliku");
                return;
            }


            // pierwsze rysowanie w celu wczytania wszystkich danych do zapisania obiektu CAD
            // trzeba wywołać metodę OnDrawChosenBridge, żeby od razu ustawić search w bieżącym widoku
            OnDrawChosenBridge();

            CAD = new CadDocument();

            // drugie rysowanie z zapisem danych do CAD
            DrawPicture(center: true, CAD: CAD);

            // wywołanie procesu zapisu danych cad do json file
            SaveJsonFileForCadDrawing();

            // zapisanie null do CAD, pozbycie się go po zapisie do pliku
            // wywołanie tego kodu w oddzielnym wątku nie jest potrzebne,
            // bo dane do jsona są zapisywane w synchrononicznym procesie
            CAD = null;
        }

        /// <summary>
        /// Zapis pliku json zawierającego dane dla silnika rysującego CAD
        /// </summary>
        public void SaveJsonFileForCadDrawing()
        {
            string fileName = App.StartupContext.DrawingDataSavingPath;

            //ścieżka wskazanego pliku cad
            string directoryPath = Path.GetDirectoryName(fileName);
            //sprawdzenie, czy ścieżka do pliku zapisywania rysunku istnieje
            if (Directory.Exists(directoryPath))
            {
                // If the directory does not exist, the method returns silently without any
                // notification. If CAD is null, the success message is still shown although
                // nothing was written.
                CAD?.SaveToJson(fileName);
                NotificationService.Instance.Success("Pomyślnie zapisano plik z danymi CAD w lokalizacji " + fileName);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Metoda zapisująca bitmapę wariantu obiektu mostowego
        /// </summary>
        /// <param name="bridge"></param>
        private async Task<string> RenderBridgeImage(BridgeSingleVariant bridge)
        {
            string fileBitmapDestination = Helpers.GiveChosenBridgeBitmapName(bridge);

            //rysowanie wymaganych obrazków
            return await raportRenderer.RenderCanvasAsync(CanvasNames.Results,
                                                                    () => DrawAndCenterPictureWhileReportGeneration(bridge),
                                                                        fileBitmapDestination);
        }

        /// <summary>
        /// Rysowanie i wyśrodkowanie obiektu mostowego podczas drukowania rysunków na raporcie
        /// </summary>
        private void DrawAndCenterPictureWhileReportGeneration(BridgeSingleVariant bridge)
        {
            // Setting CurrentBridgeFromChosen selects and draws the variant on the shared canvas,
            // so each report image changes the visible selection and leaves the last rendered
            // bridge selected.
            CurrentBridgeFromChosen = bridge;

            Draftsman.WysrodkujOrazSkalujMyCanvasa(CanvasLevels, CanvasBaseLevels);
        }

        /// <summary>
        /// Generowanie szczególowych raportów względem wybranych wariantów obiektów mostowych
        /// </summary>
        public async Task GenerateDetailedRaport()
        {
            //jeżeli trwa generacja, wyjdź
            if (IsGenerating)
            {
                return;
            }

            //w przeciwnnym wypadku uruchom generację
            try
            {
                //odświeżenie widoku rysunku
                ForceRedrawingWhileReport?.Invoke();

                //ustaw flagę IsBusy na true
                AppStateManager.StateService.State.IsBusy = true;

                //ustaw flagę IsGenerating na true
                IsGenerating = true;

                //aktualizuj odpowiednio wartość postępu generowania
                GenerationProgress = 0;

                //wyślij powiadomienie o rozpoczęciu generacji
                NotificationService.Instance.Info(message: "Rozpoczęcie generacji raportu ...");

                //zainicjalizuj obiekt odwołujący się do cancellation token source
                _generationCts = new CancellationTokenSource();

                // przekaż wartość aktualnego postępu
                var progress = new Progress<int>(value => GenerationProgress = value);

                //przeprowadź walidację danych pośrednich wymaganych na potrzeby generacji raportu
                string errorMessage = "Brak obiektów mostowych wybranych do generacji raportu";

                Guard.NotNull(ChosenBridges, "ERR_NULL_REFERENCE", errorMessage);
                Guard.IsTrue(ChosenBridges.Count > 0, "ERR_INVALID_COLLECTION", errorMessage);
                // Only variants marked ReportDetailed go into the report; if none are marked, the
                // report is refused with the same message as for an empty list.
                Guard.IsTrue(ChosenBridges.Any(a => a.ReportDetailed == true), "ERR_INVALID_DATA", errorMessage);

                //zapakowanie potrzebnych danych na potrzeby generacji raportu
                GenDTO dto = new GenDTO(
                    InitialData.CurrentRoadClass,
                    InitialData.TotalWidth,
                    InitialData.Angle,
                    InitialData.FundType,

                    InitialData.BridgeRoadWidth,
                    InitialData.BridgeSidewalksWidth,
                    InitialData.NrOfBarriers,
                    InitialData.NrOfHandBarriers,
                    InitialData.NrOfBalustrades,
                    InitialData.NrOfAcousticScreens,

                    LevelsVM.P1_minKM,
                    LevelsVM.P1_maxKM,
                    LevelsVM.TerrainLinePoints.listaPkt,
                    LevelsVM.RoadLinePoints,
                    LevelsVM.DesignedTerrainLevel_left,
                    LevelsVM.DesignedTerrainLevel_right,
                    LevelsVM.TerrainDefForOuterSup);


                //generuj dokument raportu
                await reportGenerationService.GenerateReport(bridgesData: ChosenBridges.Where(a => a.ReportDetailed == true).ToList(),
                                                           obstacles: ObstaclesList.ToList(),
                                                                        genDTO: dto,
                                                                            renderBridgeImage: RenderBridgeImage,
                                                                                progress: progress,
                                                                                    token: _generationCts.Token);


                //postęp generacji ustaw na 100
                GenerationProgress = 100;

                //przygotuj treść powiadomienia
                string txt = "Wygenerowano raport w programie Word";

                //pokaż powiadomienie
                NotificationService.Instance.Success(message: txt);
            }
            catch (OperationCanceledException)
            {
                GenerationProgress = 0;
                NotificationService.Instance.Warning("Generacja raportu została anulowana.");
            }
            catch (GeneratorException)
            {
                return;
            }
            catch (Exception)
            {
                NotificationService.Instance.Error(message: "Błąd krytyczny");
                throw;
            }
            finally
            {
                //ustaw flagę IsGenerating na false
                IsGenerating = false;

                //usuwanie instancji CancellationToken
                _generationCts?.Dispose();
                _generationCts = null;

                //ustaw flagę IsBusy na false
                AppStateManager.StateService.State.IsBusy = false;
            }
        }

        /// <summary>
        /// Metoda uruchamiająca specyficzny generator mostów związany z jakąś firmą lub konkretnym programem modelowania
        /// </summary>
        private void OnLaunchSpecificGenerator()
        {
            NotificationService.Instance.Warning("Funkcjonalność, jak do tej pory, nie zaimplementowana");
        }


        /// <summary>
        /// Rysowanie w CanvasLevels wszystkich elementów wariantu obiektu mostowego wraz z przeszkodami i zapisem
        /// danych do formatu CAD - opcjonalnie
        /// </summary>
        /// <param name="center">Ustalenie konieczności wyśrodkowania obrazu</param>
        public void DrawPicture(bool center, CadDocument CAD = null)
        {
            // Nothing is drawn until the view has supplied the canvases; CanvasLevels itself is
            // assumed to be set together with CanvasBaseLevels.
            if (CanvasBaseLevels == null)
            {
                return;
            }

            //wysokość i szerokość canvasa
            int canvasH = (int)CanvasLevels.ActualHeight;
            int canvasW = (int)CanvasLevels.ActualWidth;
            //skala tłumaczenia jednostek odległości
            Skala scale = Options.DrawingInLevelsScale;
            Jednostki units = Jednostki.cm;
            //rysowanie w wycentrowanych współrzędnych globalnych
            double coordX = 0.5;
            double coordY = 0.5;
            //offset rysowania global
            double offsetX = 0;
            double offsetY = 0;


            if (LevelsVM == null)
            {
                return;
            }

            //pobranie wszystkich elementów linii do narysowania w celu wykreślenia ich na widoku
            ElementyDoNarysowania allLines = LevelsVM.GiveLineElementsToDraw(canvasH, canvasW, coordX, coordY, scale, units, ref offsetX, ref offsetY);

            //ustawienie offsetów na 0. Przesunięcie zobaczymy w obszarze CAD
            if (CAD != null)
            {
                offsetX = 0;
                offsetY = 0;
            }


            //pobranie wszystkich elementów linii definicyjnych węgła terenu i dodanie ich do wszystkich linii przeznaczonych do narysowania
            ElementyDoNarysowania? DesignedLinesElements = LevelsVM.GiveDesignedTerrainLinesToDraw(canvasH, canvasW, coordX, coordY, scale, units, offsetX, offsetY);
            if (DesignedLinesElements != null)
            {
                allLines += DesignedLinesElements;
            }


            //pobranie wszystkich elementów przeszkód do narysowania w celu wykreślenia ich na widoku
            double MaxObstLength = 0;
            IEnumerable<ElementyDoNarysowania> obst = LevelsVM.GiveObstaclesToDraw(canvasH, canvasW, coordX, coordY, scale, units, offsetX, offsetY, CAD, ref MaxObstLength);
            foreach (ElementyDoNarysowania e in obst)
            {
                allLines += e;
            }


            //pobranie wszystkich elementów bieżącego wariantu w celu wykreślenia ich na widoku
            if (CurrentBridge != null)
            {
                ElementyDoNarysowania? bridgeElements = CurrentBridge.BridgeData.GiveBridgeLongSectionElemsToDraw(canvasH, canvasW, coordX, coordY, scale, units,
                                                                                                                LevelsVM.RoadLinePoints, offsetX, offsetY, CurrentDxPosition, CAD);
                if (bridgeElements != null)
                {
                    allLines += bridgeElements;
                }
            }


            //przy zapisie do CAD nie rysujemy w canvasie
            if (CAD != null)
            {
                return;
            }

            //rysowanie w canvasLevels
            if (draftDesigner == null)
            {
                // otwarcie rysowania komponentów
                draftDesigner = new DraftDesigner();
            }
            draftDesigner.DrawOnCanvas(CanvasLevels, allLines);



            //wyśrodkowanie i skalowanie canvasa
            if (center)
            {
                Draftsman.WysrodkujOrazSkalujMyCanvasa(CanvasLevels, CanvasBaseLevels);
            }
        }


        private ElementyDoNarysowania GiveTestUpperObstaclesLines(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units,
            double offsetX, double offsetY)
        {
            if (ObstaclesList == null)
            {
                return null;
            }

            ElementyDoNarysowania drawElements = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);

            //odczyt wysokości górnej przeszkody - rzędna minimalna dolnej płaszczyzny przęsła
            foreach (IObstacle o in ObstaclesList)
            {
                //odczyt punktów linii obrysu górnego przeszkody
                if (o.TopObstaclePoints != null)
                {
                    //tworzymy kolekcję pomocniczą
                    CDMKolekcjaPunktow kolekcjaPomocnicza = new CDMKolekcjaPunktow();

                    //wpisujemy wartości przeszkód dla pikiet i wysokości
                    kolekcjaPomocnicza.listaPkt = o.TopObstaclePoints;

                    //normalizacja do zilustrowania linii w scenie
                    CDMKolekcjaPunktow linia = kolekcjaPomocnicza.PolarL(offsetX - o.RouteKm, false).PolarD(offsetY - o.AbsoluteAltitude, false);

                    //dodawanie polilinii obrysu przeszkody w formie obserwable canvas
                    drawElements.DodajPolilinie(linia, Brushes.Pink, 1.5, 0.7, 3);
                }
            }

            return drawElements;
        }

        private ElementyDoNarysowania GiveTestBottomSuperstructureLine(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units,
            double offsetX, double offsetY, int currentDxPosition, CDMKolekcjaPunktow RoadLinePoints)
        {
            if (ObstaclesList == null || CurrentBridge.BridgeData == null)
            {
                return null;
            }


            //odczyt bieżącej wysokości osi 1 jazdni drogi
            CDMPunkt currentAxis1RoadLinePoint = CurrentBridge.BridgeData.GiveCurrentAxis1RoadLinePointInBridgeRealPositionAndRealAltitude(currentDxPosition, RoadLinePoints);
            if (currentAxis1RoadLinePoint == null)
            {
                return null;
            }


            //odczyt bieżącej inklinacji linii niwelety
            double inclination = CurrentBridge.BridgeData.CalculateRoadLineInclination(RoadLinePoints.listaPkt);


            //odczyt dolnych punktów dźwigara obiektu mostowego
            List<CDMPunkt> superstructureLinePoints = CurrentBridge.BridgeData.GiveBottomSuperstructureLinePoints(currentAxis1RoadLinePoint, inclination);
            if (superstructureLinePoints == null) 
            {
                return null;
            }


            //tworzymy elementy do narysowania, które będziemy odsyłać do drawing designer
            ElementyDoNarysowania drawElements = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);

            //tworzymy kolekcję pomocniczą
            CDMKolekcjaPunktow cdmKolekcjaPunktów = new CDMKolekcjaPunktow();

            //wpisujemy wartości przeszkód dla pikiet i wysokości
            cdmKolekcjaPunktów.listaPkt = superstructureLinePoints;

            //normalizacja do zilustrowania linii w scenie
            CDMKolekcjaPunktow linia = cdmKolekcjaPunktów.PolarL(offsetX, false).PolarD(-offsetY, false).OdwrocZnakWspY();

            //dodawanie polilinii obrysu przeszkody w formie obserwable canvas
            drawElements.DodajPolilinie(linia, Brushes.Blue, 2, 0.7, 3);


            return drawElements;
        }

        /// <summary>
        /// Wypełnianie właściwości dynamicznych do prezentacji wyliczeń pomiarowo-kosztorysowych
        /// </summary>
        private void FillDynamicDataForEstimation()
        {
            //wyczyszczenie kolekcji właściwości
            EstimateDynamicData.Clear();
            CurrentTotalCost = 0;


            //sprawdzenie, czy obiekt mostowy istnieje
            if (CurrentBridge == null || CurrentBridge.BridgeData == null)
            {
                return;
            }


            //sprawdzenie, czy istnieje już wypełniona kolekcja właściwości
            if ((CurrentBridge.BridgeData.Estimates == null) || (CurrentDxPosition > CurrentBridge.BridgeData.Estimates.Count - 1))
            {
                return;
            }


            //wypełnienie kolekcji właściwości
            List<EstimateItemBase>? estimateElements = EstimateEngine.GiveDynamicTableOfEstimatedElements(CurrentBridge.BridgeData.Estimates[CurrentDxPosition], InitialData.FundType);
            if (estimateElements == null)
            {
                return;
            }


            //dodawanie do kolekcji właściwości nowych wypełnionych wartości
            foreach (EstimateItemBase ea in estimateElements)
            {
                EstimateDynamicData.Add(ea);
            }


            //zapisanie kosztów całkowitych
            CurrentTotalCost = (int)CurrentBridge.BridgeData.Estimates[CurrentDxPosition].TotalCostPLN;
        }

        private void OnCopyEstimatesToClipboard()
        {
            if (EstimateDynamicData == null || EstimateDynamicData.Count == 0)
            {
                return;
            }

            var sb = new StringBuilder();

            sb.AppendLine("Szacunkowy przedmiar i kosztorys:");
            sb.AppendLine();

            foreach (var item in EstimateDynamicData)
            {
                if (item is EstimateSection)
                {
                    EstimateSection section = item as EstimateSection;
                    sb.AppendLine($"{section.Title}");
                }

                if (item is EstimateEntry)
                {
                    EstimateEntry section = item as EstimateEntry;
                    sb.AppendLine($"{section.Name}\t" +
                                  $"{section.Quantity}\t" +
                                  $"{section.DisplayUnit}\t" +
                                  $"{section.TotalCost}\t" +
                                  $"PLN");
                }
            }

            sb.AppendLine();
            // Three tabs keep the sum aligned with the cost column of the tab-separated entry rows
            // above.
            sb.AppendLine($"SUMA\t\t\t{CurrentTotalCost}\tPLN");

            try
            {
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetText(sb.ToString());
                NotificationService.Instance.Success("Dane szacunkowego przedmiaru i kosztorysu zostały skopiowane do schowka");
            }
            catch (Exception ex)
            {
                NotificationService.Instance.Error("Nie udało się skopiować do schowka: " + ex.Message);
            }
        }
        #endregion method declarations
    }

}
