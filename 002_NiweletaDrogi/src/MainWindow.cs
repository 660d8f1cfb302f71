/*
 * Shows a terrain profile and lets the user edit a vertical alignment over it: a list of points
 * holding chainage, height and curve radius, loaded from a CSV file whose path is read from the
 * current user's registry. The constructor loads the data, sets scale limits and margins, and
 * copies the stored alignment into the editable point list. DrawChart sizes the canvas from the
 * data extent and the two scale denominators, then draws the axes, the terrain, the extra vertical
 * lines and the alignment. Mouse handlers add, drag and delete points, the wheel zooms through a
 * debounced timer, and the middle button pans. Adding, deleting, dragging and clearing points each
 * end with a normalising redraw and a snapshot into an undo history that a counter indexes, and OK
 * writes the points back to the same CSV.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Media;
using System;
using Microsoft.Win32;
using NiweletaDrogi;

namespace NiweletaDrogi
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        private const double ZoomFactor = 0.3;

        /// <summary>
        /// Backing field for the radius given to newly added points; set when a grip is clicked.
        /// </summary>
        private double _rLukuPionowego;
        /// <summary>
        /// Time of the previous middle press, compared in canvas_PreviewMouseDown to detect a
        /// double click.
        /// </summary>
        private DateTime _lastMiddleClickTime;
        /// <summary>
        /// The wheel zoom clamps ScaleX and ScaleY to these bounds, and PokazCalyWykres overwrites
        /// both maxima with the scales that fit the whole profile.
        /// </summary>
        private int _scaleYMin;
        private int _scaleYMax;
        private int _scaleXMin;
        private int _scaleXMax;
        private int _textHight;
        private string _aOver;
        private string _cursorXmer;
        private string _cursorYmer;
        /// <summary>
        /// Debounces SizeChanged so that a drag-resize triggers one DrawChart after 50 ms without
        /// further size events.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer resizeTimer;

        /// <summary>
        /// Scale denominators: a metre span becomes span*1000/ScaleX millimetres on screen, so a
        /// larger value draws the profile smaller.
        /// </summary>
        private double _scaleX;
        private double _scaleY;
        /// <summary>
        /// Difference in metres between the grabbed point and the cursor at mouse-down, added to
        /// every drag position so the point does not jump onto the cursor.
        /// </summary>
        private double OffsetX;
        private double OffsetY;
        /// <summary>
        /// Also used by OK_Click to write the edited data back to the same file.
        /// </summary>
        private string pathCSV;
        /// <summary>
        /// Fires DrawChart once after property changes stop for 50 ms; restarted by
        /// InvalidateRedraw.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer redrawTimer;
        /// <summary>
        /// Applies the pending wheel zoom once after wheel events stop for 50 ms.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer scrollTimer;
        /// <summary>
        /// While true, the ScaleX, ScaleY and TextHight setters skip InvalidateRedraw;
        /// ScrollTimer_Tick sets it so its own DrawChart is the only redraw.
        /// </summary>
        private bool CzyBlokadaPrzerysowania = false;


        /// <summary>
        /// Loaded profile data; XStart/XEnd and YStart/YEnd bound every coordinate conversion and
        /// the canvas size.
        /// </summary>
        public DaneNiwelety DN;
        /// <summary>
        /// Two middle presses closer together than this count as a double click and run
        /// PokazCalyWykres.
        /// </summary>
        readonly System.TimeSpan _doubleClickThreshold = System.TimeSpan.FromMilliseconds(50); // Zdefiniuj próg dla podwójnego kliknięcia




        public bool czyRobicShow = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The window is its own DataContext, so this notifies the XAML bindings of the named
        /// property.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Starts as the largest radius among the loaded points, or 500 when there are none.
        /// </summary>
        public double RLukuPionowego
        {
            get => _rLukuPionowego;
            set
            {
                _rLukuPionowego = value;
                OnPropertyChanged(nameof(RLukuPionowego));
            }
        }

        /// <summary>
        /// Copied from DN.CzyRow in the constructor.
        /// </summary>
        public bool CzyNiweletaRowu { get; set; }



        /// <summary>
        /// Notifies and schedules a redraw only when the value actually changes; the redraw is
        /// skipped while a wheel zoom is being applied.
        /// </summary>
        public double ScaleX
        {
            get => _scaleX;
            set
            {
                if (_scaleX != value)
                {
                    _scaleX = value;
                    OnPropertyChanged(nameof(ScaleX));
                    if (!CzyBlokadaPrzerysowania) InvalidateRedraw();
                }
            }
        }

        public double ScaleY
        {
            get => _scaleY;
            set
            {
                if (_scaleY != value)
                {
                    _scaleY = value;
                    OnPropertyChanged(nameof(ScaleY));
                    if (!CzyBlokadaPrzerysowania) InvalidateRedraw();
                }
            }
        }

        /// <summary>
        /// Plain notifying property with no redraw; ScrollTimer_Tick reads it as a clamp bound.
        /// </summary>
        public int ScaleYMin
        {
            get => _scaleYMin;
            set
            {
                _scaleYMin = value;
                OnPropertyChanged(nameof(ScaleYMin));
            }
        }

        public int ScaleYMax
        {
            get => _scaleYMax;
            set
            {
                _scaleYMax = value;
                OnPropertyChanged(nameof(ScaleYMax));
            }
        }

        public int ScaleXMin
        {
            get => _scaleXMin;
            set
            {
                _scaleXMin = value;
                OnPropertyChanged(nameof(ScaleXMin));
            }
        }

        public int ScaleXMax
        {
            get => _scaleXMax;
            set
            {
                _scaleXMax = value;
                OnPropertyChanged(nameof(ScaleXMax));
            }
        }




        /// <summary>
        /// Font size for tick and slope labels; unlike ScaleX, it schedules a redraw even when the
        /// value is unchanged.
        /// </summary>
        public int TextHight
        {
            get => _textHight;
            set
            {
                _textHight = value;
                OnPropertyChanged(nameof(TextHight));
                if (!CzyBlokadaPrzerysowania) InvalidateRedraw();

            }
        }

        /// <summary>
        /// Text form of the area between alignment and terrain, refreshed after each alignment
        /// redraw.
        /// </summary>
        public string AOver
        {
            get => _aOver;
            set
            {
                _aOver = value;
                OnPropertyChanged(nameof(AOver));
            }
        }
        /// <summary>
        /// Chainage of the cursor in kilometre+metre form, written by SetCoordinates on every
        /// canvas mouse move.
        /// </summary>
        public string CursorXmer
        {
            get => _cursorXmer;
            set
            {
                _cursorXmer = value;
                OnPropertyChanged(nameof(CursorXmer));
            }
        }
        public string CursorYmer
        {
            get => _cursorYmer;
            set
            {
                _cursorYmer = value;
                OnPropertyChanged(nameof(CursorYmer));
            }
        }




        /// <summary>
        /// Creates the redraw timer first because the TextHight and ScaleX setters below call
        /// InvalidateRedraw, which would hit a null timer otherwise.
        /// </summary>
        public MainWindow()
        {
            redrawTimer = new System.Windows.Threading.DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(50)

            };
            redrawTimer.Tick += RedrawTimer_Tick;

            pathCSV = GetCSVFile();
            // Saved window position from the registry; either coordinate is 0 when missing or not
            // parsable.
            var (winX, winY) = GetWinPos();

            DN = CsvHandler.OdczytajCsv(pathCSV);
            CzyNiweletaRowu = DN.CzyRow;

            ScaleYMin = 10;
            ScaleYMax = 2000;
            ScaleXMin = 50;
            ScaleXMax = 10000;
            TextHight = 12;
            PixMarginOffset = 100;
            PixMarginOffsetTop = 200;
            PixMarginOffsetBottom = 100;
            PixMarginOffsetLeft = 100;
            TickSize = 5;
            // The third component of each stored point becomes the radius r used for the vertical
            // curve at that vertex.
            lstPktPolyline = DN.NIWELETA.Select(item => (item.distance, item.height, item.length)).ToList();


            // DataContext is set before InitializeComponent so the bindings created by the XAML
            // already resolve to this window's properties.
            this.DataContext = this;
            InitializeComponent();

            this.Left = winX;
            this.Top = winY;


            scrollTimer = new System.Windows.Threading.DispatcherTimer();
            scrollTimer.Interval = TimeSpan.FromMilliseconds(50);
            scrollTimer.Tick += ScrollTimer_Tick;


            // Fitting the chart needs the scroll viewer's actual size, which exists only after
            // layout, so it is run on Loaded.
            Loaded += MainWindow_Loaded;

            resizeTimer = new System.Windows.Threading.DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(50)
            };
            resizeTimer.Tick += ResizeTimer_Tick;
            this.SizeChanged += Window_SizeChanged;



            // These setter calls schedule the first DrawChart through redrawTimer rather than
            // drawing immediately.
            ScaleX = 10000;
            ScaleY = 2000;


            CenterScrollViewerOnCanvas();

            // Hover handler that switches the cursor over grips; it is removed while dragging or
            // adding and attached again after each alignment redraw.
            canvas.MouseMove += CanDrawing_MouseMove_NotDown;
            RLukuPionowego = GetMaxRadius(lstPktPolyline);

        }



        /// <summary>
        /// Returns the largest r; for example radii 0, 3000 and 1500 give 3000, and a null or empty
        /// list gives 500.
        /// </summary>
        public static double GetMaxRadius(List<(double x, double y, double r)> lstPktPolyline)
        {
            if (lstPktPolyline == null || lstPktPolyline.Count == 0)
            {
                return 500; // or some other default value if the list is empty or null
            }

            return lstPktPolyline.Max(p => p.r);
        }

        /// <summary>
        /// Stopping first makes the timer one-shot, so each burst of changes yields a single
        /// DrawChart.
        /// </summary>
        private void RedrawTimer_Tick(object sender, EventArgs e)
        {
            redrawTimer.Stop();
            DrawChart();
        }

        /// <summary>
        /// Restarting pushes the redraw back on every call: changes arriving every 20 ms from a
        /// slider produce one redraw 50 ms after the last one.
        /// </summary>
        private void InvalidateRedraw()
        {
            // Restart the timer
            redrawTimer.Stop();
            redrawTimer.Start();
        }


        /// <summary>
        /// Converts a canvas pixel to profile metres and shows chainage via DajStringKM and height
        /// with two decimals.
        /// </summary>
        void SetCoordinates(Point location)
        {
            (var X, var Y) = Przeliczanie.CoordinatesPixelsToMeters(location.X, location.Y, DN.XStart, DN.YStart, ScaleX, ScaleY, PixMarginOffsetLeft, PixMarginOffsetBottom, (int)canvas.Height);
            WriteCoordinatesInWindow("km" + DajStringKM(X) + "\n", Y.ToString("F2") + "m");
        }

            void WriteCoordinatesInWindow(string tekstX, string tekstY)
        {
            CursorXmer = tekstX;
            CursorYmer = tekstY;
        }



        /// <summary>
        /// Clears every shape, then resizes the canvas before anything else because all later
        /// conversions use canvas.Height; terrain and extra lines come first, then the editable
        /// alignment on top.
        /// </summary>
        private void DrawChart()
        {
            if (canvas != null)
            {
                canvas.Children.Clear();
                SetCanvasPixelDimensions();
                DrawAxes();

                CanvasDrawer.DrawPolylineOnCanvas(canvas, DN.TEREN, DN.XStart, DN.YStart, (int)canvas.Height, PixMarginOffsetLeft, PixMarginOffsetBottom, ScaleX, ScaleY, Brushes.Brown);
                CanvasDrawer.DrawAdditionalVerticalLines(canvas, DN.DODATKOWE, DN.XStart, DN.YStart, DN.YEnd, (int)canvas.Height, PixMarginOffsetLeft, PixMarginOffsetBottom, ScaleX, ScaleY, Brushes.DarkGray, Brushes.DarkGray, TextHight, TextHight / 5);

                UporzadkujIPrzerysujPolylinieNiweletyZeSpadkami();
                // The snapshot is skipped when the points equal the current history entry, so zoom
                // and resize redraws add no undo steps.
                ZAPISZ_STAN_lstPktPolyline();
            }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PokazCalyWykres();
        }


        public double PixMarginOffset { get; set; }
        public double PixMarginOffsetTop { get; set; }
        public double PixMarginOffsetBottom { get; set; }
        public double PixMarginOffsetLeft { get; set; }
        public double TickSize { get; set; }

        /// <summary>
        /// Worked example: a 1000 m profile at ScaleX 1000 gives 1,000,000 mm / 1000 = 1000 mm,
        /// converted to pixels and widened by the left and right margins; height adds the bottom
        /// and top margins instead.
        /// </summary>
        public void SetCanvasPixelDimensions()
        {

            double deltaX = Math.Abs(DN.XEnd - DN.XStart);

            double delatXmm = deltaX * 1000; // XEnd i XStart są w metrach, ale trzeba do mm
            double bigXpixels_without_marginOffset = delatXmm / ScaleX;
            double bigXpixels = DpiHelper.MillimetersToPixels(bigXpixels_without_marginOffset) + PixMarginOffsetLeft + PixMarginOffset;

            double deltaY = Math.Abs(DN.YEnd - DN.YStart);

            double deltaYmm = deltaY * 1000; // YEnd i YStart są w metrach, ale trzeba do mm
            double bigYpixels_without_marginOffset = deltaYmm / ScaleY;
            double bigYpixels = DpiHelper.MillimetersToPixels(bigYpixels_without_marginOffset) + PixMarginOffsetBottom + PixMarginOffsetTop;



            canvas.Width = bigXpixels;
            canvas.Height = bigYpixels;

        }

        /// <summary>
        /// Buckets the value pix_mer gives for the viewport size at the current scale into a label
        /// step, e.g. 300 on the X side gives a 50 step and 25 on the Y side gives a 6 step, then
        /// draws both axes along the margins.
        /// </summary>
        private void DrawAxes()
        {
            double pixWidth = canvas.Width;
            double pixHeight = canvas.Height;

            double scrollViewerWidth = scrolViewer.ActualWidth;
            double scrollViewerHeight = scrolViewer.ActualHeight;


            double skokXmm_JestZaMaly = Przeliczanie.pix_mer(scrollViewerWidth, ScaleX);
            double skokYmm_JestZaMaly = Przeliczanie.pix_mer(scrollViewerHeight, ScaleY);

            int skokXmm;
            if (skokXmm_JestZaMaly < 50) skokXmm = 5;
            else if (skokXmm_JestZaMaly < 200) skokXmm = 10;
            else if (skokXmm_JestZaMaly < 500) skokXmm = 50;
            else if (skokXmm_JestZaMaly < 1000) skokXmm = 100;
            else skokXmm = 500;
            double skokXpix = Przeliczanie.mer_pix(skokXmm, ScaleX);

            int skokYmm;
            if (skokYmm_JestZaMaly <= 5) skokYmm = 1;
            else if (skokYmm_JestZaMaly < 10) skokYmm = 2;
            else if (skokYmm_JestZaMaly < 20) skokYmm = 4;
            else if (skokYmm_JestZaMaly < 30) skokYmm = 6;
            else if (skokYmm_JestZaMaly < 40) skokYmm = 8;
            else if (skokYmm_JestZaMaly < 100) skokYmm = 10;
            else skokYmm = 20;
            double skokYpix = Przeliczanie.mer_pix(skokYmm, ScaleY);


            // Rysowanie linii poziomej
            var xAxis = new Line
            {
                X1 = PixMarginOffsetLeft,
                X2 = pixWidth - PixMarginOffset,
                Y1 = pixHeight - PixMarginOffsetBottom,
                Y2 = pixHeight - PixMarginOffsetBottom,
                Stroke = Brushes.Black,
                StrokeThickness = 2
            };

            // Rysowanie linii pionowej
            var yAxis = new Line
            {
                X1 = PixMarginOffsetLeft,
                X2 = PixMarginOffsetLeft,
                Y1 = PixMarginOffsetTop,
                Y2 = pixHeight - PixMarginOffsetBottom,
                Stroke = Brushes.Black,
                StrokeThickness = 2
            };

            canvas.Children.Add(xAxis);
            canvas.Children.Add(yAxis);

            DrawTicksX(pixHeight, skokXpix, skokXmm);
            DrawTicksY(pixHeight, skokYpix, skokYmm);


        }


        /// <summary>
        /// Draws a labelled tick at XStart, one at each multiple of the step strictly inside the
        /// range, and one at XEnd; e.g. XStart 123, step 50, XEnd 480 gives 123, 150, 200, …, 450,
        /// 480.
        /// </summary>
        private void DrawTicksX(double pixHeight, double skokXpix, int skokXmer)
        {
            double w = Przeliczanie.mer_pix(DN.XEnd, ScaleX);
            double pix_wspolrzedna_o_zero_domyslne = PixMarginOffsetLeft;
            DrawTick(pix_wspolrzedna_o_zero_domyslne, pixHeight, DN.XStart);




            double firstTick = Math.Ceiling(DN.XStart / skokXmer) * skokXmer;
            double skokMer = firstTick - DN.XStart;
            double skokPix = Przeliczanie.mer_pix(skokMer, ScaleX);
            for (double tick = firstTick; tick < DN.XEnd; tick += skokXmer)
            {
                // Positions are measured from XStart, because the canvas origin at the left margin
                // corresponds to XStart, not to chainage zero.
                double dlugoscSkokow_i_odlegloscFirstTickOdpla = PixMarginOffsetLeft + (Przeliczanie.mer_pix(tick, ScaleX) - Przeliczanie.mer_pix(DN.XStart, ScaleX));
                DrawTick(dlugoscSkokow_i_odlegloscFirstTickOdpla, pixHeight, tick);
            }


            DrawTick(PixMarginOffsetLeft + (Przeliczanie.mer_pix(DN.XEnd, ScaleX) - Przeliczanie.mer_pix(DN.XStart, ScaleX)) , pixHeight, DN.XEnd);
        }

        /// <summary>
        /// Draws one short downward tick on the X axis and a chainage label centred under it.
        /// </summary>
        private void DrawTick(double screenX, double pixHeight, double wartosc)
        {
            var tickLine = new Line
            {
                X1 = screenX,
                Y1 = pixHeight - PixMarginOffsetBottom,
                X2 = screenX,
                Y2 = pixHeight - PixMarginOffsetBottom + TickSize,
                Stroke = Brushes.Black,
                StrokeThickness = 1
            };
            canvas.Children.Add(tickLine);

            var tickLabel = new TextBlock
            {
                Text = DajStringKM(wartosc),
                FontSize = TextHight
            };
            // Measuring with unlimited space fills DesiredSize without a layout pass, so the label
            // width is known for centring.
            tickLabel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Canvas.SetLeft(tickLabel, screenX - tickLabel.DesiredSize.Width / 2);
            Canvas.SetTop(tickLabel, pixHeight - PixMarginOffsetBottom + TickSize + 2);
            canvas.Children.Add(tickLabel);
        }

        /// <summary>
        /// Formats metres as kilometre+metre chainage: 1200 gives "1+200", 45 gives "0+045", 1234.5
        /// gives "1+234.5" with trailing zeros of the fraction dropped.
        /// </summary>
        private string DajStringKM(double x)
        {
            int kilometers = (int)(x / 1000);
            double reszta = x % 1000;

            // Sprawdź, czy reszta jest całkowita (brak części dziesiętnej)
            if (reszta % 1 == 0)
            {
                return $"{kilometers}+{reszta:000}";
            }
            else
            {
                // Usuń końcowe zera i ewentualną kropkę z końca
                return $"{kilometers}+{reszta:000.##}";
            }
        }

        /// <summary>
        /// Ticks run from 0 to the height span inclusive, measured up from the bottom margin, and
        /// each label is YStart plus the accumulated step, e.g. YStart 100.5 with step 2 gives
        /// 100.5m, 102.5m, ….
        /// </summary>
        private void DrawTicksY(double pixHeight, double skokYpix, int skokYmer)
        {
            int tickNr = 0;

            for (double tick = 0; tick <= DN.YEnd - DN.YStart; tick += skokYmer)
            {
                double screenY = pixHeight - PixMarginOffsetBottom - Przeliczanie.mer_pix(tick, ScaleY); // Przekształcenie do pikseli
                var tickLine = new Line
                {
                    X1 = PixMarginOffsetLeft - TickSize,
                    Y1 = screenY,
                    X2 = PixMarginOffsetLeft,
                    Y2 = screenY,
                    Stroke = Brushes.Black,
                    StrokeThickness = 1
                };
                canvas.Children.Add(tickLine);

                var tickLabel = new TextBlock
                {
                    Text = ((DN.YStart + tickNr).ToString() + "m"),
                    FontSize = TextHight
                };
                // Fixed offsets place the label left of the axis and slightly above the tick,
                // regardless of the text width.
                Canvas.SetLeft(tickLabel, PixMarginOffsetLeft - 50);
                Canvas.SetTop(tickLabel, screenY - 8);
                canvas.Children.Add(tickLabel);

                tickNr += skokYmer;

            }
        }


        /// <summary>
        /// Restarting the timer delays the redraw until resizing pauses for 50 ms.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            resizeTimer.Stop();
            resizeTimer.Start();
        }
        private void ResizeTimer_Tick(object sender, EventArgs e)
        {
            resizeTimer.Stop();
            DrawChart();
        }

        /// <summary>
        /// Forwards the control's new value to ScaleX, whose setter schedules the redraw.
        /// </summary>
        private void ScaleX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScaleX = e.NewValue;
        }
        private void ScaleY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScaleY = e.NewValue;
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            var mouse_pt = e.GetPosition(this.glownyGrid);
        }

        /// <summary>
        /// Left click either starts dragging the grip under the cursor, by swapping in drag
        /// handlers, or adds a new point at the cursor and records the change.
        /// </summary>
        private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            czyWyswietlacPopup = false;
            codePopup.IsOpen = false;

            var mouse_pt = e.MouseDevice.GetPosition(canvas);


            if (MouseIsOverGrip(mouse_pt, out nrAktualPkt, out radiusCursor) == true)
            {
                canvas.MouseMove -= CanDrawing_MouseMove_NotDown;
                canvas.MouseMove += CanDrawing_MouseMove_MovingEndPoint;
                canvas.MouseUp += CanDrawing_MouseUp_MovingEndPoint;

                var startPoint = new Point(lstPktPolyline[nrAktualPkt].x, lstPktPolyline[nrAktualPkt].y);
                (var X, var Y) = Przeliczanie.CoordinatesPixelsToMeters
                        (
                            mouse_pt.X,
                            mouse_pt.Y,
                            DN.XStart,
                            DN.YStart,
                            ScaleX,
                            ScaleY,
                            PixMarginOffsetLeft,
                            PixMarginOffsetBottom,
                            (int)canvas.Height);
                // E.g. a point at x 500 clicked where the cursor resolves to 501.2 gives OffsetX
                // -1.2, kept for the whole drag.
                OffsetX = startPoint.X - X;
                OffsetY = startPoint.Y - Y;
                // Adopting the grabbed point's radius makes the next added point use it too.
                RLukuPionowego = radiusCursor;
            }
            else
            {
                canvas.MouseMove -= CanDrawing_MouseMove_NotDown;
                // DodajPunktDoPolilinii may reject the click; the hover handler comes back through
                // the redraw only if at least two points remain.
                DodajPunktDoPolilinii(mouse_pt);
                UporzadkujIPrzerysujPolylinieNiweletyZeSpadkami();
                ZAPISZ_STAN_lstPktPolyline();
                codePopup.IsOpen = false;
            }

        }

        /// <summary>
        /// Right click on a grip deletes that point, but only while more than two points exist, so
        /// a line always remains.
        /// </summary>
        private void canvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            czyWyswietlacPopup = false;
            codePopup.IsOpen = false;

            Point mouse_pt = e.MouseDevice.GetPosition(canvas);
            if (MouseIsOverGrip(mouse_pt, out nrAktualPkt, out radiusCursor) == true)
            {
                if (lstPktPolyline.Count > 2)
                {
                    (double x, double y, double r) p = lstPktPolyline[nrAktualPkt];
                    lstPktPolyline.RemoveAt(nrAktualPkt);
                    nrAktualPkt = 0;
                    UporzadkujIPrzerysujPolylinieNiweletyZeSpadkami();

                    ZAPISZ_STAN_lstPktPolyline();
                }
            }

        }

        /// <summary>
        /// Ends a drag: restores hover handling, then re-sorts and redraws everything, because
        /// during the drag only the grip square moved.
        /// </summary>
        private void CanDrawing_MouseUp_MovingEndPoint(object sender, MouseEventArgs e)
        {
            canvas.MouseMove += CanDrawing_MouseMove_NotDown;

            canvas.MouseMove -= CanDrawing_MouseMove_MovingEndPoint;
            canvas.MouseUp -= CanDrawing_MouseUp_MovingEndPoint;


            UporzadkujIPrzerysujPolylinieNiweletyZeSpadkami();

            ZAPISZ_STAN_lstPktPolyline();
        }

        /// <summary>
        /// Shows an arrow over a grip and a cross elsewhere, assigning the cursor only when it
        /// differs.
        /// </summary>
        private void CanDrawing_MouseMove_NotDown(object sender, MouseEventArgs e)
        {
            Cursor cursor = Cursors.Cross;
            Point mouse_pt = e.MouseDevice.GetPosition(canvas);
            if (MouseIsOverGrip(mouse_pt, out nrAktualPktKursor, out radiusCursor) == true)
                cursor = Cursors.Arrow;
            if (canvas.Cursor != cursor) canvas.Cursor = cursor;
        }

        /// <summary>
        /// Moves the grabbed point to cursor plus offset, clamping x into [XStart, XEnd] and
        /// leaving y free; the list is not re-sorted until mouse-up.
        /// </summary>
        private void CanDrawing_MouseMove_MovingEndPoint(object sender, MouseEventArgs e)
        {
            Point mouse_pt = e.MouseDevice.GetPosition(canvas);
            (var X, var Y) = Przeliczanie.CoordinatesPixelsToMeters(
                            mouse_pt.X,
                            mouse_pt.Y,
                            DN.XStart,
                            DN.YStart,
                            ScaleX,
                            ScaleY,
                            PixMarginOffsetLeft,
                            PixMarginOffsetBottom,
                            (int)canvas.Height);
            double x = lstPktPolyline[nrAktualPkt].x;
            double y = lstPktPolyline[nrAktualPkt].y;

            double newX = X + OffsetX;
            double newY = Y + OffsetY;


            if (newX < DN.XStart) newX = DN.XStart;

            if (newX > DN.XEnd) newX = DN.XEnd;


            lstPktPolyline[nrAktualPkt] = (newX, newY, lstPktPolyline[nrAktualPkt].r);
            (double screenX, double screenY) = Przeliczanie.CoordinatesMeterToPixels
                (
                    lstPktPolyline[nrAktualPkt].x,
                    lstPktPolyline[nrAktualPkt].y,
                    DN.XStart,
                    DN.YStart,
                    ScaleX,
                    ScaleY,
                    PixMarginOffsetLeft,
                    PixMarginOffsetBottom,
                     (int)canvas.Height
                );

            // Grip squares share indices with lstPktPolyline, the same pairing MouseIsOverGrip
            // relies on.
            Rectangle r = LstGrayRectangle[nrAktualPkt];
            Canvas.SetLeft(r, screenX - BRec / 2);
            Canvas.SetTop(r, screenY - BRec / 2);

        }

        // Zmiana skali za pomocą kółka myszy
        private void canvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {

            // Blocks setter-triggered redraws until ScrollTimer_Tick has set both scales and
            // redrawn itself.
            CzyBlokadaPrzerysowania = true;

            // Marking the event handled keeps the scroll viewer from also scrolling on the wheel.
            e.Handled = true;



            // Pre-zoom scales and cursor positions are kept for the scroll correction after the
            // redraw.
            WHEEL_ScaleXBefor = ScaleX;
            WHEEL_ScaleYBefor = ScaleY;

            // Get current position of the mouse pointer relative to scrollViewer and inside it and keep it for later scroll correction
            WHEEL_cursorPositionOnCanvas  = e.GetPosition(canvas);
            WHEEL_cursorPositionInScrollViewer = e.GetPosition(scrolViewer);
            // Positive delta shrinks the denominator (zoom in), negative grows it; events arriving
            // within 50 ms overwrite the factor, so one factor is applied per burst.
            WHEEL_scale = (e.Delta > 0) ? 0.7 : 1.3;


            scrollTimer.Stop();
            scrollTimer.Start();


        }

        private double WHEEL_ScaleXBefor = 0.0, WHEEL_ScaleYBefor = 0.0;
        private Point WHEEL_cursorPositionOnCanvas, WHEEL_cursorPositionInScrollViewer;
        private double WHEEL_scale;

        /// <summary>
        /// Applies the stored wheel factor, clamps both scales into their Min/Max bounds, redraws,
        /// then scrolls so the canvas point that was under the cursor stays under it.
        /// </summary>
        private void ScrollTimer_Tick(object sender, EventArgs e)
        {
            scrollTimer.Stop();


            double newScaleX = ScaleX * WHEEL_scale;
            double newScaleY = ScaleY * WHEEL_scale;

            // E.g. ScaleX 9000 × 1.3 = 11700 is clamped to ScaleXMax 10000.
            newScaleX = newScaleX > ScaleXMax ? ScaleXMax : newScaleX;
            newScaleY = newScaleY > ScaleYMax ? ScaleYMax : newScaleY;
            newScaleX = newScaleX < ScaleXMin ? ScaleXMin : newScaleX;
            newScaleY = newScaleY < ScaleYMin ? ScaleYMin : newScaleY;



            ScaleX = newScaleX;
            ScaleY = newScaleY;

            DrawChart();

            // Scroll to new position of the  point on canvas under the mouse cursor
            // Consider distance of the mouse pointer from the left and top edges of the scrollViewer
            double scrollX = WHEEL_cursorPositionOnCanvas.X * (WHEEL_ScaleXBefor / newScaleX ) - WHEEL_cursorPositionInScrollViewer.X;
            double scrollY = WHEEL_cursorPositionOnCanvas.Y * (WHEEL_ScaleYBefor / newScaleY) - WHEEL_cursorPositionInScrollViewer.Y;
            scrolViewer.ScrollToHorizontalOffset(scrollX);
            scrolViewer.ScrollToVerticalOffset(scrollY);


            CzyBlokadaPrzerysowania = false;


        }





        /// <summary>
        /// Side in pixels of each grip square, and also the hit distance used by MouseIsOverGrip.
        /// </summary>
        int BRec = 10;
        /// <summary>
        /// Removes only the alignment's own shapes using the tracking lists, leaving terrain and
        /// axes, then normalises the points and redraws grips, radius labels, slopes, line and
        /// arcs; with fewer than two points nothing is drawn and AOver keeps its last text.
        /// </summary>
        private void UporzadkujIPrzerysujPolylinieNiweletyZeSpadkami()
        {
            canvas.Children.Remove(orangePolyline);
            foreach (var t in LstGrayRectangle)
            {
                canvas.Children.Remove(t);
            }
            foreach (var a in lstArc)
            {
                canvas.Children.Remove(a);
            }
            foreach (var a in textBlocks)
            {
                canvas.Children.Remove(a);
            }
            foreach (var a in lstRadiusLabels)
            {
                canvas.Children.Remove(a);
            }



            LstGrayRectangle.Clear();
            textBlocks.Clear();

            if (lstPktPolyline.Count >= 2)
            {
                RoundOffAndSortLstPktPolyline();
             
                // Drops points lying 3 m or less in x after the previous kept point, so vertices
                // too close together do not survive.
                lstPktPolyline = FiltrujListe(lstPktPolyline, 3.0);

                if (lstPktPolyline.Count >= 2)
                {

                    // LstGrayRectangle was just cleared and is passed in, so it is rebuilt in the
                    // order of lstPktPolyline.
                    CanvasDrawer.DrawRectangleOnCanvas(canvas, lstPktPolyline, DN.XStart,DN.YStart, (int)canvas.Height, PixMarginOffsetLeft, PixMarginOffsetBottom, PixMarginOffset, ScaleX, ScaleY, Brushes.Magenta, BRec, LstGrayRectangle); //rysuj punkty na głównej polilinii
                    lstRadiusLabels = CanvasDrawer.DrawFilletRadiusLabels(canvas, lstPktPolyline, DN.XStart, DN.YStart, (int)canvas.Height, PixMarginOffsetLeft, PixMarginOffsetBottom, ScaleX, ScaleY, TextHight, TextHight);
                    CanvasDrawer.DrawLongitudinalDrops(canvas, lstPktPolyline, DN.XStart, DN.YStart, (int)canvas.Height, PixMarginOffsetLeft, PixMarginOffsetBottom, ScaleX, ScaleY, Brushes.Magenta, textBlocks, TextHight, TextHight);
                    orangePolyline = CanvasDrawer.DrawPolylineOnCanvas(canvas, lstPktPolyline, DN.XStart, DN.YStart, (int)canvas.Height, PixMarginOffsetLeft, PixMarginOffsetBottom, ScaleX, ScaleY, Brushes.DarkBlue);
                    lstArc = CanvasDrawer.DrawFilletArcs(canvas, lstPktPolyline, DN.XStart, DN.YStart, (int)canvas.Height, PixMarginOffsetLeft, PixMarginOffsetBottom, ScaleX, ScaleY, Brushes.Magenta, TextHight);
                    CanvasDrawer.DrawLongitudinalDrops(canvas, lstPktPolyline, DN.XStart, DN.YStart, (int)canvas.Height, PixMarginOffsetLeft, PixMarginOffsetBottom, ScaleX, ScaleY, Brushes.Magenta, textBlocks, TextHight, TextHight);
                    double pole = ObliczPolePowierzchni();
                    AOver = pole.ToString("F0") + " m2";
                    // Re-attaches hover handling that the click and drag handlers detach.
                    canvas.MouseMove += CanDrawing_MouseMove_NotDown;
                   
                }
            }
        }





        /// <summary>
        /// Undo history: the first call stores a copy, later calls compare by value with the entry
        /// at the counter, and when different insert a copy just after it and advance; entries
        /// beyond the counter shift right rather than being dropped.
        /// </summary>
        private void ZAPISZ_STAN_lstPktPolyline()
        {
            if (LSTlstPktPolyline.Count == 0)
            {
                List<(double x, double y, double r)> tempList = lstPktPolyline.ToList();
                LSTlstPktPolyline.Add(tempList);
            }
            else
            {
                List<(double x, double y, double r)> tempList = LSTlstPktPolyline[licznik_LSTlstPktPolyline];
                List<(double x, double y, double r)> tempList2 = lstPktPolyline.ToList();

                if (tempList.SequenceEqual(tempList2))
                {
                    return;
                }
                licznik_LSTlstPktPolyline++;
                LSTlstPktPolyline.Insert(licznik_LSTlstPktPolyline, tempList2);
            }
        }

        /// <summary>
        /// Undo: steps the counter back, never below 0, and redraws that stored state without
        /// recording a new snapshot.
        /// </summary>
        private void COFNIJ_lstPktPolyline()
        {

            licznik_LSTlstPktPolyline--;
            if (licznik_LSTlstPktPolyline < 0)
            {
                licznik_LSTlstPktPolyline = 0;
            }
            lstPktPolyline = LSTlstPktPolyline[licznik_LSTlstPktPolyline];
            UporzadkujIPrzerysujPolylinieNiweletyZeSpadkami();

        }

        /// <summary>
        /// Redo: steps the counter forward, capped at the last entry, and redraws without
        /// recording.
        /// </summary>
        private void COFNIJ_W_PRZOD_lstPktPolyline()
        {
            licznik_LSTlstPktPolyline++;
            if (licznik_LSTlstPktPolyline > LSTlstPktPolyline.Count - 1)
            {
                licznik_LSTlstPktPolyline = LSTlstPktPolyline.Count - 1;
            }
            lstPktPolyline = LSTlstPktPolyline[licznik_LSTlstPktPolyline];
            UporzadkujIPrzerysujPolylinieNiweletyZeSpadkami();
        }




        /// <summary>
        /// Sorts by chainage, rounds x to 0.1 m and y to 0.01 m, and keeps only the first point of
        /// any run sharing a rounded x; e.g. 100.04 and 100.01 both become 100.0 and the second is
        /// dropped.
        /// </summary>
        private void RoundOffAndSortLstPktPolyline()
        {
            lstPktPolyline.Sort((a, b) => a.x.CompareTo(b.x));



            lstPktPolyline = lstPktPolyline
                    .Select(p => (Math.Round(p.x * 10) / 10.0, Math.Round(p.y * 100) / 100.0, p.r))
                    .Aggregate(new List<(double, double, double)>(), (acc, curr) =>
                    {
                        if (!acc.Any() || Math.Abs(acc.Last().Item1 - curr.Item1) > 0.0001)
                            acc.Add(curr);
                        return acc;
                    });



        }


        /// <summary>
        /// Grip centres are left/top plus BRec/2 (integer 5); the first grip whose truncated
        /// distance is under BRec wins and yields its index and radius, while on a miss numer ends
        /// at the grip count and radius stays 0.
        /// </summary>
        private bool MouseIsOverGrip(Point mouse_pt, out int numer, out double radius)
        {
            numer = 0;
            radius = 0;
            foreach (Rectangle t in LstGrayRectangle)
            {
                double x = Canvas.GetLeft(t) + BRec / 2;
                double y = Canvas.GetTop(t) + BRec / 2;
                Point point = new Point(x, y);

                if (FindDistanceToPoint(mouse_pt, point) < BRec)
                {
                    radius = lstPktPolyline[numer].r;
                    return true;
                }

                numer++;
            }
            return false;
        }

        /// <summary>
        /// Reads the two position values as strings; a missing key gives (0, 0), and a value that
        /// is not a string or not parsable leaves that coordinate 0 because TryParse outputs 0 on
        /// failure.
        /// </summary>
        private static (int, int) GetWinPos()
        {
            string regPath = @"SOFTWARE\DRADEREX\";
            string subRegPath = System.IO.Path.Combine(regPath, @"WymianaZBeStCAD", "Niweleta");

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subRegPath))
            {
                int x = 0, y = 0;
                if (key == null)
                {
                    return (x, y);
                }

                try
                {
                    string regXvalue = key.GetValue("xWindowLocation") as string;
                    int.TryParse(regXvalue, out x);
                }
                catch (Exception)
                {
                    return (x, y);
                }
                try
                {
                    string regYvalue = key.GetValue("yWindowLocation") as string;
                    int.TryParse(regYvalue, out y);
                }
                catch (Exception)
                {
                    return (x, y);
                }
                return (x, y);
            }
        }


        /// <summary>
        /// Returns the stored CSV path, or null when the key is missing or the value is not a
        /// string.
        /// </summary>
        private static string GetCSVFile()
        {
            string regPath = @"SOFTWARE\DRADEREX\";
            string subRegPath = System.IO.Path.Combine(regPath, @"WymianaZBeStCAD", "Niweleta");

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subRegPath))
            {
                if (key == null)
                {
                    return null;
                }

                try
                {
                    return key.GetValue("CSVPath") as string;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        #region dodawanie punktu



        /// <summary>
        /// Euclidean pixel distance truncated to int, so 9.9 counts as 9 and still lies within
        /// BRec.
        /// </summary>
        private int FindDistanceToPoint(Point mouse_pt, Point point)
        {
            return ((int)Math.Sqrt(Math.Pow(mouse_pt.X - point.X, 2) + Math.Pow(mouse_pt.Y - point.Y, 2)));
        }


        /// <summary>
        /// Converts the click to metres, clamps x into the profile range, and adds the point with
        /// the current radius only when no existing point shares its coordinates or lies within 3 m
        /// in x; the list is then re-sorted by x.
        /// </summary>
        private void DodajPunktDoPolilinii(Point location)
        {


            (double X, double Y) = Przeliczanie.CoordinatesPixelsToMeters(
                            location.X,
                            location.Y,
                            DN.XStart,
                            DN.YStart,
                            ScaleX,
                            ScaleY,
                            PixMarginOffsetLeft,
                            PixMarginOffsetBottom,
                            (int)canvas.Height);
            var pkt = (X, Y);
            if (pkt.X < DN.XStart) pkt.X = DN.XStart;
            if (pkt.X > DN.XEnd) pkt.X = DN.XEnd;
            var minimalnePunkty = lstPktPolyline.Where(p => (p.x == pkt.X && p.y == pkt.Y) || FindDistanceXToPoint(p, pkt) < 3).ToList();

            if (minimalnePunkty.Count == 0)
            {

                lstPktPolyline.Add((pkt.X, pkt.Y, RLukuPionowego));
                lstPktPolyline = lstPktPolyline.OrderBy(o => o.x).ToList();
            }

        }
        /// <summary>
        /// Horizontal distance truncated to int; the comparison "&lt; 3" is therefore true exactly
        /// for gaps under 3 m.
        /// </summary>
        private int FindDistanceXToPoint((double x, double y) mouse_pt, (double x, double y) point)
        {
            return ((int)(Math.Abs(mouse_pt.x - point.x)));
        }

        /// <summary>
        /// Same horizontal distance for a point carrying a radius, which is ignored.
        /// </summary>
        private int FindDistanceXToPoint((double x, double y, double r) mouse_pt, (double x, double y) point)
        {
            return ((int)(Math.Abs(mouse_pt.x - point.x)));
        }


        #endregion



        #region Mouse button functions

        private Point _lastMiddleClickPoint;
        private bool _isPanning = false;

        /// <summary>
        /// Capturing the mouse keeps delivering moves while panning even when the pointer leaves
        /// the canvas.
        /// </summary>
        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle)
            {
                _lastMiddleClickPoint = e.GetPosition(this);
                _isPanning = true;
                canvas.CaptureMouse();
            }
        }

        /// <summary>
        /// Updates the coordinate readout on every move; while the middle button is held it scrolls
        /// opposite to the drag, measuring in window coordinates because canvas coordinates shift
        /// as the view scrolls.
        /// </summary>
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            SetCoordinates(e.GetPosition(canvas));

            if (_isPanning && e.MiddleButton == MouseButtonState.Pressed)
            {
                Point position = e.GetPosition(this);
                Vector delta = position - _lastMiddleClickPoint;
                scrolViewer.ScrollToHorizontalOffset(scrolViewer.HorizontalOffset - delta.X);
                scrolViewer.ScrollToVerticalOffset(scrolViewer.VerticalOffset - delta.Y);
                _lastMiddleClickPoint = position;
            }
        }

        /// <summary>
        /// Ends panning and releases the capture taken on middle-button down.
        /// </summary>
        private void canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle)
            {
                _isPanning = false;
                canvas.ReleaseMouseCapture();
            }
        }



        /// <summary>
        /// Runs in the tunnelling phase before canvas_MouseDown, checking the gap to the previous
        /// middle press for a double click.
        /// </summary>
        private void canvas_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle)
            {
                DateTime currentTime = DateTime.Now;
                if (currentTime - _lastMiddleClickTime < _doubleClickThreshold)
                {
                    // Obsługa podwójnego kliknięcia
                    PokazCalyWykres();
                }
                _lastMiddleClickTime = currentTime;
            }
        }

        /// <summary>
        /// Derives the scales that fit the whole profile into the viewport minus margins: converted
        /// extent in pixels divided by available pixels, e.g. 500,000 px over 1000 px gives 500;
        /// these become both the maxima and the current scales.
        /// </summary>
        private void PokazCalyWykres()
        {

            double deltaX = DN.XEnd - DN.XStart;
            double deltaY = DN.YEnd - DN.YStart;

            double pixelsX = DpiHelper.MillimetersToPixels(deltaX * 1000);
            double pixelsY = DpiHelper.MillimetersToPixels(deltaY * 1000);

            double clientAreaWidth = scrolViewer.ActualWidth - PixMarginOffsetLeft - PixMarginOffset;
            double clientAreaHeight = scrolViewer.ActualHeight - PixMarginOffsetBottom - PixMarginOffsetTop;

            int ScaleXMax = this.ScaleXMax;
            // When the viewport is no larger than the margins, the existing maximum is kept
            // instead of dividing by a non-positive width.
            if (clientAreaWidth > 0)
            {
                ScaleXMax = (int)(pixelsX / clientAreaWidth);

            }

            int ScaleYMax = this.ScaleYMax;
            if (clientAreaHeight > 0)
            {
                ScaleYMax = (int)(pixelsY / clientAreaHeight);
            }

            this.ScaleXMax = ScaleXMax;
            this.ScaleYMax = ScaleYMax;

            this.ScaleX = ScaleXMax;
            this.ScaleY = ScaleYMax;
            CenterScrollViewerOnCanvas();
        }

        /// <summary>
        /// Scroll offset that centres the canvas: half the difference between canvas size and
        /// viewport size.
        /// </summary>
        private void CenterScrollViewerOnCanvas()
        {
            if (canvas != null && scrolViewer != null)
            {
                double scrollViewerCenterX = (canvas.ActualWidth - scrolViewer.ViewportWidth) / 2;
                double scrollViewerCenterY = (canvas.ActualHeight - scrolViewer.ViewportHeight) / 2;

                scrolViewer.ScrollToHorizontalOffset(scrollViewerCenterX);
                scrolViewer.ScrollToVerticalOffset(scrollViewerCenterY);
            }
        }

        private void GBZoomAll_Click(object sender, RoutedEventArgs e)
        {
            PokazCalyWykres();
        }

        private void GBHelp_Click(object sender, RoutedEventArgs e)
        {
            HelpWindow helpWindow = new HelpWindow();
            helpWindow.Owner = this;
            helpWindow.ShowDialog(); // ShowDialog() blokuje interakcje z głównym oknem do czasu zamknięcia okna pomocy
        }

        #endregion



        /// <summary>
        /// Zeroes the radius of the first and last points, since vertical curves sit only at inner
        /// vertices, then writes the points into DN, saves to the original CSV path and closes;
        /// e.g. radii 500, 3000, 500 become 0, 3000, 0.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            lstPktPolyline = lstPktPolyline
                .Select((p, index) => (index == 0 || index == lstPktPolyline.Count - 1) ? (p.x, p.y, 0.0) : (p.x, p.y, p.r))
                .ToList();

            DN.NIWELETA = lstPktPolyline;

            CsvHandler.ZapiszCsv(pathCSV, DN);

            this.Close();
        }

        /// <summary>
        /// Closes without writing anything back to the CSV.
        /// </summary>
        private void Anuluj_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        private bool czyWyswietlacPopup = false;
        private System.Windows.Controls.Primitives.Popup codePopup = new System.Windows.Controls.Primitives.Popup();
        /// <summary>
        /// These lists track the alignment's shapes so a redraw can remove them without clearing
        /// the terrain.
        /// </summary>
        private List<TextBlock> lstRadiusLabels = new List<TextBlock>();
        private List<Shape> lstArc = new List<Shape>();
        private List<Rectangle> LstGrayRectangle = new List<Rectangle>();
        private List<TextBlock> textBlocks = new List<TextBlock>();
        /// <summary>
        /// Defers the fit to ApplicationIdle so the scroll viewer's actual size already reflects
        /// the new window state.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Sprawdza, czy okno jest zmaksymalizowane lub przywrócone do normalnego stanu z zmaksymalizowanego
            if (WindowState == WindowState.Maximized || WindowState == WindowState.Normal)
            {
                // Asynchronous execution on the UI thread to make sure it runs after the layout is updated
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    PokazCalyWykres();
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }




        /// <summary>
        /// Kept so the next alignment redraw can remove this line from the canvas.
        /// </summary>
        Polyline orangePolyline;
        /// <summary>
        /// Editable points as chainage x, height y and radius r in metres, sorted and rounded by
        /// each alignment redraw.
        /// </summary>
        private List<(double x, double y, double r)> lstPktPolyline = new List<(double x, double, double)>();
        /// <summary>
        /// Snapshots of lstPktPolyline; licznik_LSTlstPktPolyline is the index of the state
        /// currently shown.
        /// </summary>
        private List<List<(double x, double y, double r)>> LSTlstPktPolyline = new List<List<(double, double, double)>>();
        int licznik_LSTlstPktPolyline = 0;


        /// <summary>
        /// Index of the grip grabbed by the last left or right click; nrAktualPktKursor is only
        /// written by hover checks.
        /// </summary>
        private int nrAktualPkt = 0;
        private int nrAktualPktKursor = 0;
        private double radiusCursor = 0;

        private void GBCofnij_Click(object sender, RoutedEventArgs e)
        {
            COFNIJ_lstPktPolyline();

        }

        private void GBCofnijWPrzod_Click(object sender, RoutedEventArgs e)
        {
            COFNIJ_W_PRZOD_lstPktPolyline();
        }

        /// <summary>
        /// Empties the alignment; the redraw then draws nothing, and the empty state is recorded so
        /// undo can restore the previous points.
        /// </summary>
        private void UsunNiwelete_Click(object sender, RoutedEventArgs e)
        {
            lstPktPolyline.Clear();
            UporzadkujIPrzerysujPolylinieNiweletyZeSpadkami();
            ZAPISZ_STAN_lstPktPolyline();
        }

        //usuwanie duplikatow

        public List<(double x, double y, double z)> FiltrujListe(List<(double x, double y, double z)> lstPktPolyline, double minOdleglosc)
        {

            // Expects input sorted by x: keeps the first point and then each point more than
            // minOdleglosc past the last kept one, e.g. x 0, 2, 5, 7, 9 with 3.0 gives 0, 5, 9;
            // empty input gives an empty list.
            List<(double x, double y, double z)> wynik = new List<(double x, double y, double z)>();

            if (lstPktPolyline.Count > 0)
            {
                wynik.Add(lstPktPolyline[0]);
            }

            for (int i = 1; i < lstPktPolyline.Count; i++)
            {
                if (lstPktPolyline[i].x - wynik[wynik.Count - 1].x > minOdleglosc)
                {
                    wynik.Add(lstPktPolyline[i]);
                }
            }
            return wynik;
        }

        public double ObliczPolePowierzchni()
        {
            double xStart = lstPktPolyline.Min(p => p.x);
            double xEnd = lstPktPolyline.Max(p => p.x);

            double StartTereNut = DN.TEREN.Min(p => p.distance);
            double EndTereNut = DN.TEREN.Max(p => p.distance);

            double xS = Math.Max(xStart, StartTereNut);
            double xE = Math.Min(xEnd, EndTereNut);



            double sumaLewa = 0.0;
            double sumaPrawa = 0.0;

            double step = (xE - xS) / 1000.0;

            for (double x = xS; x < xE; x += step)
            {
                double v = Interpoluj(lstPktPolyline, x);
                double t = Interpoluj(DN.TEREN, x);
                sumaLewa += step * v;
                sumaPrawa += step * t;

            }
            return sumaLewa - sumaPrawa;
        }


        /// <summary>
        /// Linear interpolation on the first segment containing x, e.g. (0,10)–(10,20) at x 4 gives
        /// 14; x outside every segment gives 0.
        /// </summary>
        private double Interpoluj(List<(double x, double y, double r)> lista, double x)
        {
            for (int i = 0; i < lista.Count - 1; i++)
            {
                var (x0, y0, r) = lista[i];
                var (x1, y1, s) = lista[i + 1];

                if (x >= x0 && x <= x1)
                {
                    double interpolatedY = y0 + (x - x0) * (y1 - y0) / (x1 - x0);
                    return interpolatedY;
                }
            }
            return 0; // Zwracanie wartości domyślnej, jeżeli nie znaleziono odpowiedniego przedziału.
        }

        /// <summary>
        /// Same interpolation for the two-component terrain points.
        /// </summary>
        private double Interpoluj(List<(double x, double y)> lista, double x)
        {
            for (int i = 0; i < lista.Count - 1; i++)
            {
                var (x0, y0) = lista[i];
                var (x1, y1) = lista[i + 1];

                if (x >= x0 && x <= x1)
                {
                    double interpolatedY = y0 + (x - x0) * (y1 - y0) / (x1 - x0);
                    return interpolatedY;
                }
            }
            return 0; // Zwracanie wartości domyślnej, jeżeli nie znaleziono odpowiedniego przedziału.
        }


    }







}
