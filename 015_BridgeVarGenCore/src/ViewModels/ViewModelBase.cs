/*
 * Generic base for view models: it keeps a model, re-raises every model property change under the
 * same name, and offers pan and zoom of CanvasLevels inside CanvasBaseLevels through mouse
 * commands. Wheel zoom and dragging run only while PictureMovesEnabled is true, which starts
 * false; the middle double-click recentering does not check it. Both canvases must be set before
 * these commands fire.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BridgeVarGen.Core;
using BridgeVarGen.Core.Helpers;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.Services;
using BridgeVarGen.Core.Drawing;

namespace BridgeVarGen.Core.ViewModels
{
    public class ViewModelBase<TModel> : INotifyPropertyChanged where TModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set once in the constructor and may be null; derived classes read and write it directly.
        /// </summary>
        protected readonly TModel Model;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyChange([CallerMemberName] string name = "")
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));


        /// <summary>
        /// Each call adds another lasting subscription, and the constructor already forwards every
        /// model name, so a change to X with derived Y raises X, X, then Y.
        /// </summary>
        protected void ForwardModelChanges(INotifyPropertyChanged model, params string[] derivedProperties)
        {
            model.PropertyChanged += (s, e) =>
            {
                NotifyChange(e.PropertyName);
                foreach (var prop in derivedProperties)
                {
                    NotifyChange(prop);
                }
            };
        }


        #region Flaga determinująca przesuwanie obrazkow
        private bool _pictureMovesEnabled;
        public bool PictureMovesEnabled
        {
            get { return _pictureMovesEnabled; }
            set { _pictureMovesEnabled = value; NotifyChange(); }
        }
        #endregion


        #region Canvas

        private bool mouseCapturedOnTopViewCanvas = false;
        private bool bt_Move_Pressed = true;
        private UIElement source_myCanvas = null;

        public Canvas CanvasBaseLevels { get; set; }
        public Canvas CanvasLevels { get; set; }


        public RelayCommand<CanvasInputArgs> MouseWheelCommand { get; }
        public RelayCommand<CanvasInputArgs> MouseLeftButtonDownCommand { get; }
        public RelayCommand<CanvasInputArgs> MouseLeftButtonUpCommand { get; }
        public RelayCommand<CanvasInputArgs> MouseMoveCommand { get; }
        public RelayCommand<CanvasInputArgs> MouseDownCommand { get; }
        #endregion
        public ViewModelBase(TModel model)
        {
            Model = model;
            // Without a model no forwarding is set up, but the commands are still created.
            if (Model != null)
                Model.PropertyChanged += (s, e) => NotifyChange(e.PropertyName);

            MouseWheelCommand = new RelayCommand<CanvasInputArgs>(OnMouseWheel);
            MouseLeftButtonDownCommand = new RelayCommand<CanvasInputArgs>(OnMouseLeftButtonDown);
            MouseLeftButtonUpCommand = new RelayCommand<CanvasInputArgs>(OnMouseLeftButtonUp);
            MouseMoveCommand = new RelayCommand<CanvasInputArgs>(OnMouseMove);
            MouseDownCommand = new RelayCommand<CanvasInputArgs>(OnMouseDown);
        }


        #region Canvas - wheelscroll, mouseleftbuttondown, mouseleftbuttonup, mousemove, mousedoubleclick event
        private void OnMouseWheel(CanvasInputArgs args)
        {
            // Returns before reading the args, so a disabled view never marks the wheel event
            // handled and outer controls scroll.
            if (!PictureMovesEnabled) return;



            var e = args.GetArgs<MouseWheelEventArgs>();
            var canvas = args.Sender as Canvas;

            if (canvas != null)
            {
                e.Handled = true;

                // Ustalenie punktu, wok³o którego bêdzie zoom
                Point point = e.MouseDevice.GetPosition(CanvasLevels);
                // Zoom targets CanvasLevels around the pointer, by 1.1 per notch in or 1/1.1 out.
                var matrix = CanvasLevels.RenderTransform.Value;

                // W przód
                if (e.Delta > 0)
                {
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
                    // Skipped once the horizontal scale would reach 0.1 or less, e.g. 0.105
                    // stepping out to about 0.095; zooming in has no cap.
                    CanvasLevels.RenderTransform = new MatrixTransform(matrix);

                }
            }
        }
        private void OnMouseLeftButtonDown(CanvasInputArgs args)
        {
            var e = args.GetArgs<MouseButtonEventArgs>();
            var sender = args.Sender;

            if (!PictureMovesEnabled) return;
            if (bt_Move_Pressed)
            {
                // The sender must have explicit Canvas.Left and Top; unset values read as NaN and
                // carry into every move.
                source_myCanvas = (UIElement)sender;
                Mouse.Capture(source_myCanvas);

                mouseCapturedOnTopViewCanvas = true;

                x_upCanvasLevels = Canvas.GetLeft(source_myCanvas);
                // Start positions are measured against CanvasBaseLevels, the fixed frame for the
                // drag deltas.
                x_baseCanvasLevels = e.GetPosition(CanvasBaseLevels).X;

                y_upCanvasLevels = Canvas.GetTop(source_myCanvas);
                y_baseCanvasLevels = e.GetPosition(CanvasBaseLevels).Y;
            }
        }
        private void OnMouseLeftButtonUp(CanvasInputArgs args)
        {
            // Runs even when moves are disabled, so any capture taken earlier is released on
            // button up.
            Mouse.Capture(null);
            mouseCapturedOnTopViewCanvas = false;
        }
        private void OnMouseMove(CanvasInputArgs args)
        {
            var e = args.GetArgs<MouseEventArgs>();
            var sender = args.Sender;

            if (bt_Move_Pressed & mouseCapturedOnTopViewCanvas)
            {
                // Disabling mid-drag stops movement but leaves capture held until the left button
                // is released.
                if (!PictureMovesEnabled) return;

                double x = e.GetPosition(CanvasBaseLevels).X;
                double y = e.GetPosition(CanvasBaseLevels).Y;

                // Adds the pointer movement since the last event, e.g. Left 20 with the pointer x
                // going from 10 to 4 gives Left 14, and 4 becomes the base.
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
            // Only a middle-button double-click acts, and it ignores PictureMovesEnabled.
            if (mouseArgs.ChangedButton == MouseButton.Middle)
            {
                if (mouseArgs.ClickCount == 2)
                {
                    Draftsman.WysrodkujOrazSkalujMyCanvasa(CanvasLevels, CanvasBaseLevels);
                }
            }
        }

        /// <summary>
        /// Drag state: the up fields hold the sender's current Left and Top, the base fields the
        /// last pointer position on CanvasBaseLevels.
        /// </summary>
        private double x_upCanvasLevels;
        private double x_baseCanvasLevels;
        private double y_upCanvasLevels;
        private double y_baseCanvasLevels;
        #endregion
    }
}
