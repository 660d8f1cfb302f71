/*
 * Wraps one obstacle model for a WPF view: property setters write through to the model and redraw
 * it, and DrawObstacle recalculates results before asking the model for drawable elements and
 * passing them, with the text-box handler, to one reused DraftDesigner. Mouse commands zoom
 * MyCanvas around the pointer and drag the sender inside BaseCanvas. MyCanvas and BaseCanvas must
 * be assigned before drawing or dragging, and a debounce timer lets bursts of edits end in a
 * single redraw. Saving and loading go through JsonFileService, with loaded values copied into the
 * existing model.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LC_Szkicowniki;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using System;
using BridgeVarGen.Core.Services;
using ToastNotifications;
using System.Windows.Threading;
using BridgeVarGen.Core.Helpers;
using System.Linq;
using ToastNotifications.Messages;
using System.Windows.Input;

namespace BridgeVarGen.Core.ViewModels
{
    /// <summary>
    /// The five command properties hide the same-named ones in ViewModelBase, so bindings through
    /// this type reach the handlers below, which do not check PictureMovesEnabled.
    /// </summary>
    public class ObstacleViewModelBase<TModel> : ViewModelBase<TModel>, IObstacleViewModel where TModel : class, IObstacle, INotifyPropertyChanged, ICopyable<TModel>
    {
        IObstacle IObstacleViewModel.Model => Model;

        public TModel ModelPublic => Model;

        public RelayCommand<CanvasInputArgs> MouseWheelCommand { get; }
        public RelayCommand<CanvasInputArgs> MouseLeftButtonDownCommand { get; }
        public RelayCommand<CanvasInputArgs> MouseLeftButtonUpCommand { get; }
        public RelayCommand<CanvasInputArgs> MouseMoveCommand { get; }
        public RelayCommand<CanvasInputArgs> MouseDownCommand { get; }

        public Notifier notifier { get; set; }

        public ObstacleViewModelBase(TModel model, Notifier notifier=null) : base(model)
        {
            this.notifier = notifier;
            MouseWheelCommand = new RelayCommand<CanvasInputArgs>(OnMouseWheel);
            MouseLeftButtonDownCommand = new RelayCommand<CanvasInputArgs>(OnMouseLeftButtonDown);
            MouseLeftButtonUpCommand = new RelayCommand<CanvasInputArgs>(OnMouseLeftButtonUp);
            MouseMoveCommand = new RelayCommand<CanvasInputArgs>(OnMouseMove);
            MouseDownCommand = new RelayCommand<CanvasInputArgs>(OnMouseDown);
            // Field initializers run before this body, so the interval is redrawInterval's 50 ms.
            _redrawTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(redrawInterval) };
            // Removing before adding keeps at most one RedrawTimer subscription on the timer.
            _redrawTimer.Tick -= RedrawTimer;
            _redrawTimer.Tick += RedrawTimer;
        }
        #region Flagi okreslajace stan poprawnosci obiektu
        private bool _isModelValid = true;
        public bool IsModelValid
        {
            get => _isModelValid;
            set { _isModelValid = value; NotifyChange(nameof(IsModelValid)); }
        }
        #endregion
        #region Canvas
        public TBEventHandlers TBcanvasHandler { get; set; }
        private bool mouseCapturedOnTopViewCanvas = false;
        private bool bt_Move_Pressed = true;
        private UIElement source_myCanvas = null;
        private int redrawInterval = 50;
        private DraftDesigner draftDesigner = null;
        private readonly DispatcherTimer _redrawTimer;
        private double x_upCanvasLevels;
        private double x_baseCanvasLevels;
        private double y_upCanvasLevels;
        private double y_baseCanvasLevels;
        public Canvas MyCanvas { get; set; }
        public Canvas BaseCanvas { get; set; }
        #endregion

        #region LevelBase_parameters
        public string Name
        {
            get => Model.Name;
            set => Model.Name = value;
        }
        public double DistanceGaugeSuperstructure
        {
            get => Model.DistanceGaugeSuperstructure;
            set
            {
                Model.DistanceGaugeSuperstructure = value;
                // Redraws at once on each set rather than through InvalidateRedraw; Name changes
                // do not redraw.
                DrawObstacle();
            }
        }
        public double AbsoluteAltitude
        {
            get => Model.AbsoluteAltitude;
            set
            {
                Model.AbsoluteAltitude = value;
                DrawObstacle();
            }
        }
        #endregion

        #region Public methods

        public void CalculateResults()
        {
            Model.CalculateResults();
        }
        private void RedrawTimer(object sender, EventArgs e)
        {
            // Stopping first makes each Start produce a single tick, so the timer acts as a
            // one-shot delay.
            _redrawTimer?.Stop();
            DrawObstacle();
        }
        public void InvalidateRedraw()
        {
            if (_redrawTimer == null) return;

            // Restarting the countdown debounces: calls 20 ms apart keep pushing it back, and
            // DrawObstacle runs once, 50 ms after the last call.
            _redrawTimer.Stop();
            _redrawTimer.Start();
        }
        int initialCanvasHeight = HelpMet.initialObstacleCanvasHeight;
        int initialCanvasWidth = HelpMet.initialObstacleCanvasWidth;

        public void DrawObstacle()
        {
            if (MyCanvas == null) return;
            int canvasH = (int)MyCanvas.ActualHeight;
            int canvasW = (int)MyCanvas.ActualWidth;

            // A canvas not yet laid out reports 0, so the HelpMet initial sizes stand in for each
            // zero dimension separately.
            if (canvasH == 0) canvasH = initialCanvasHeight;
            if (canvasW == 0) canvasW = initialCanvasWidth;
            Skala skalaRys = BridgeVarGen.Core.Drawing.Options.DrawingObstaclesScale;
            Jednostki jednostki = Jednostki.metry;
            double coordX = 0.5;
            double coordY = 0.5;

            // Results are recalculated before the model supplies its elements, so the drawing
            // reflects the current values.
            CalculateResults();

            ElementyDoNarysowania elems = Model.GiveElementsToDraw(canvasH, canvasW, coordX, coordY, skalaRys, jednostki, true, null);
            // One DraftDesigner is kept, so each redraw reuses its collection and passes the
            // previous drawing to Usun first.
            if (draftDesigner == null) draftDesigner = new DraftDesigner();
            draftDesigner.DrawOnCanvas(MyCanvas, elems, TBcanvasHandler);
        }
        public void Initialize_TBcanvas()
        {
            // The handler receives the MyCanvas reference current at this call, so assign MyCanvas
            // first; a later reassignment is not seen by it.
            TBcanvas = new TextBox();

            // Pobranie dostawcy konkretnego typu przeszkody
            var provider = TextBoxBindingProviderFactory.Create(Model.ObstacleType);
            // A missing provider for the model's ObstacleType stops initialization with an
            // exception after TBcanvas was already replaced.
            if (provider == null)
            {
                throw new InvalidOperationException($"Brak providera dla typu {Model.ObstacleType}");
            }

            // Utworzenie obsługi eventów TBEventHandlers Z ERRORCALLBACKIEM
            TBcanvasHandler = new TBEventHandlers(
                TBcanvas,
                MyCanvas,
                this,
                provider,
                (errorText) => OnValidationError(errorText)
            );
        }

        private TextBox TBcanvas;
        public void SetNotifier(Notifier notifier)
        {
            this.notifier = notifier;
        }
        /// <summary>
        /// Shows the toast for a rejected value, from a canvas label or from the view's own inputs.
        /// Exceptions from the toast library are swallowed so a failed notification never breaks
        /// text input handling.
        /// </summary>
        public void OnValidationError(string errorText)
        {
            try
            {
                var n = notifier;
                // With no notifier set, through the constructor or SetNotifier, the error is
                // dropped without display.
                if (n == null)
                {
                    return;
                }
                n.ShowError("Błąd walidacji. " + errorText);
            }
            catch
            {
            }
        }
        #endregion Public methods
        #region Canvas - wheelscroll, mouseleftbuttondown, mouseleftbuttonup, mousemove, mousedoubleclick events
        private void OnMouseWheel(CanvasInputArgs args)
        {
            var e = args.GetArgs<MouseWheelEventArgs>();
            var canvas = args.Sender as Canvas;

            if (canvas != null)
            {
                // Marking the event handled keeps enclosing controls from also scrolling.
                e.Handled = true;

                // Ustalenie punktu, wok³o którego bêdzie zoom
                Point point = e.MouseDevice.GetPosition(MyCanvas);
                // Zoom is applied to MyCanvas whatever the sender is; the sender only has to be a
                // Canvas.
                var matrix = MyCanvas.RenderTransform.Value;

                // W przód
                if (e.Delta > 0)
                {
                    // ScaleAtPrepend keeps the pointer's canvas point fixed while each notch
                    // scales by 1.1, e.g. 1.0 to 1.1, or back by 1/1.1.
                    matrix.ScaleAtPrepend(1.1, 1.1, point.X, point.Y);
                }
                // W ty³
                else
                {
                    matrix.ScaleAtPrepend(1 / 1.1, 1 / 1.1, point.X, point.Y);
                }

                // Opcjonalne ograniczenie maksymalnego powiêkszenia (np. 0.1 = 10%)
                if (matrix.M11 > 0.1)
                {
                    // Applied only while the horizontal scale stays above 0.1: from 0.105 a step
                    // out gives about 0.095 and is dropped, and zooming in has no cap.
                    MyCanvas.RenderTransform = new MatrixTransform(matrix);
                }
            }
        }

        private void OnMouseLeftButtonDown(CanvasInputArgs args)
        {
            var e = args.GetArgs<MouseButtonEventArgs>();
            var sender = args.Sender;


            if (bt_Move_Pressed)
            {
                // The sender must carry explicit Canvas.Left and Top; unset values read as NaN,
                // and the drag offsets then stay NaN.
                source_myCanvas = (UIElement)sender;
                // Capture keeps move and up events coming to the sender while the pointer leaves
                // it.
                Mouse.Capture(source_myCanvas);

                mouseCapturedOnTopViewCanvas = true;

                x_upCanvasLevels = Canvas.GetLeft(source_myCanvas);
                // Pointer positions are taken relative to BaseCanvas, so the measured delta does
                // not shift as the sender itself moves.
                x_baseCanvasLevels = e.GetPosition(BaseCanvas).X;

                y_upCanvasLevels = Canvas.GetTop(source_myCanvas);
                y_baseCanvasLevels = e.GetPosition(BaseCanvas).Y;
            }
        }
        private void OnMouseLeftButtonUp(CanvasInputArgs args)
        {
            Mouse.Capture(null);
            mouseCapturedOnTopViewCanvas = false;
        }
        private void OnMouseMove(CanvasInputArgs args)
        {
            var e = args.GetArgs<MouseEventArgs>();
            var sender = args.Sender;
            if (bt_Move_Pressed & mouseCapturedOnTopViewCanvas)
            {
                double x = e.GetPosition(BaseCanvas).X;
                double y = e.GetPosition(BaseCanvas).Y;

                // Moves by the change since the last event: Left 100 with the pointer going from
                // 40 to 55 gives Left 115, and 55 becomes the new base.
                x_upCanvasLevels += x - x_baseCanvasLevels;
                Canvas.SetLeft(source_myCanvas, x_upCanvasLevels);
                x_baseCanvasLevels = x;

                y_upCanvasLevels += y - y_baseCanvasLevels;
                Canvas.SetTop(source_myCanvas, y_upCanvasLevels);
                y_baseCanvasLevels = y;
            }
        }
        private void OnMouseDown(CanvasInputArgs args)
        {
            var mouseArgs = args.GetArgs<MouseButtonEventArgs>();
            if (mouseArgs.ChangedButton == MouseButton.Middle)
            {
                if (mouseArgs.ClickCount == 2)
                {
                    // Makes the same Draftsman.WysrodkujOrazSkalujMyCanvasa call with both
                    // canvases that CenterCanvasDrawing makes.
                    Draftsman.WysrodkujOrazSkalujMyCanvasa(MyCanvas, BaseCanvas);
                }
            }
        }
        public void CenterCanvasDrawing()
        {
            Draftsman.WysrodkujOrazSkalujMyCanvasa(MyCanvas, BaseCanvas);
        }
        #endregion Canvas - wheelscroll, mouseleftbuttondown, mouseleftbuttonup, mousemove, mousedoubleclick events
        #region methods concerning saving and loading Obstacle from JSON file
        public void SaveToJson(string path)
        {
            // JsonFileService.Save does not catch, so file or serialization errors reach the
            // caller.
            JsonFileService.Save(path, Model);
        }

        public void LoadFromJson(string path)
        {
            // On a missing or unreadable file the loader has already shown a message, and the
            // model is left unchanged.
            var loaded = JsonFileService.Load<TModel>(path);
            if (loaded == null)
                return;

            if (Model is ICopyable<TModel> copyable)
            {
                // Values are copied into the existing Model rather than replacing it, so views and
                // the base class subscription bound to that instance keep working.
                loaded.CopyToOriginal(Model);
            }
            else
            {
                throw new InvalidOperationException("Model musi implementować ICopyable<TModel> lub mieć CopyToOriginal");
            }
            // Raised so bindings through ModelPublic re-read the model.
            NotifyChange(nameof(ModelPublic));
        }
        #endregion methods concerning saving and loading Obstacle from JSON file
    }
}
