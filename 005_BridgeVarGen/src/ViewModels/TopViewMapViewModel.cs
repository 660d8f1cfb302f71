using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Errors;
using BridgeVarGen.Core.Helpers;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.Notifications;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Drawing;
using BridgeVarGen.Events;
using BridgeVarGen.Models;
using BridgeVarGen.Program.State;

using LC_CDM;
using System.IO;

using LC_Szkicowniki;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;


namespace BridgeVarGen.ViewModels
{
  /// <summary>
  /// Map data such as the image, scale values, line names and drawn elements lives in the
  /// TopViewMap model and is reached through pass-through properties; view-only state such as
  /// modes, pan positions, drag offsets and highlight rectangles stays in fields of this class.
  /// </summary>
  public class TopViewMapViewModel : ViewModelBase<TopViewMap>
  {
    #region FIELDS, PROPERTIES, EVENTS

    /// <summary>
    /// Grip hit radius in canvas units: MouseIsOverGrip counts a hit when the truncated distance to
    /// a grip centre is below 10, so a cursor 7 right and 7 down of the centre (9.9, truncated to
    /// 9) still hits.
    /// </summary>
    private const int BRec = 10;
    /// <summary>
    /// Checked together with MapMovesEnabled before a pan starts on button-down and before each pan
    /// step on mouse move.
    /// </summary>
    private bool bt_Move_Pressed = true;

    /// <summary>
    /// Full path of lastMapPath.txt inside the FilesOper base directory; handed to
    /// FilesOper.GetLastDirectory and to the picture dialog helpers.
    /// </summary>
    private readonly string lastPathFile;
    /// <summary>
    /// Backing values for ImageLeft and ImageTop, which CenterImage sets so the bitmap sits in the
    /// middle of the canvas.
    /// </summary>
    private double _imageLeft;
    private double _imageTop;
    private bool _mapMovesEnabled;
    /// <summary>
    /// Backing field for MapMode; its setter carries most of the side effects of switching modes.
    /// </summary>
    private TopViewMapMode _mapMode;

    /// <summary>
    /// The line that clicks, drags and previews act on; mouse handlers return early while it is
    /// null.
    /// </summary>
    private TopViewMapDrawnElements _currentDrawnedElement;
    private IObstacle _currentObstacle;

    /// <summary>
    /// Filled only by InitialData_UNwidth_angle_Changed; UNwidth sets the width of the bridge band
    /// and UNangleDeg its skew, both on the map and in the CreatedByBC drawing.
    /// </summary>
    private double UNwidth;
    private double UNangleDeg;

    /// <summary>
    /// One popup reused for every point-picking prompt; its content is replaced on each prompt and
    /// its position follows the mouse over MainAppGrid.
    /// </summary>
    private Popup codePopup = new Popup();
    /// <summary>
    /// True from a panning left-button press until the button is released; OnMouseMove moves the
    /// canvas only while it is set.
    /// </summary>
    private bool mouseCapturedOnTopViewCanvas;
    /// <summary>
    /// The element that received the panning press; it is captured and its Canvas.Left/Top are
    /// changed as the mouse moves.
    /// </summary>
    private UIElement source_myCanvas;

    // Variables used for being able to move canvas used for drawing a background
    private double x_upCanvasTopView;
    /// <summary>
    /// Pan state: the x_up/y_up values hold the element's current Left/Top, the x_base/y_base
    /// values the last mouse position on CanvasTopViewBase, so each move adds only the delta since
    /// the previous event.
    /// </summary>
    private double x_baseCanvasTopView;
    private double y_upCanvasTopView;
    private double y_baseCanvasTopView;

    // Variables used for being able move one of the points of the existing line
    private double OffsetX;
    /// <summary>
    /// OffsetX/OffsetY are grip centre minus click position, so a dragged end point keeps its
    /// distance from the cursor instead of jumping onto it.
    /// </summary>
    private double OffsetY;
    /// <summary>
    /// 0 means P1 and 1 means P2; written by ref in MouseIsOverGrip (also on hover) and read by the
    /// drag handler to decide which end moves.
    /// </summary>
    private int pointNr;
    /// <summary>
    /// Orange 20×20 rectangles that mark the ends of the current obstacle axis; used only in
    /// AddingObstacleAxis mode.
    /// </summary>
    private Rectangle tempRectHL_p1;
    private Rectangle tempRectHL_p2;

    /// <summary>
    /// Created on the first DrawPictureFromBC call and reused for later drawings.
    /// </summary>
    private DraftDesigner draftDesigner; // designer used for drawing object in "bridge conditions" mode

    public TopViewMapViewModel(TopViewMap model) : base(model)
    {
      // Mode setters run here, so MapMode None clears any current element and removes highlights
      // before anything is drawn.
      ImportMapCommand = new RelayCommand(ImportMap);
      RemoveScaleDataCommand = new RelayCommand(RemoveScaleData);
      MapMode = TopViewMapMode.None;
      PointPickingUpMode = MapPointPickingUpMode.None;
      // lastMapPath.txt is placed in the base folder that FilesOper returns.
      string basePath = FilesOper.GiveAndCreateBaseDirectory();
      lastPathFile = System.IO.Path.Combine(basePath, "lastMapPath.txt");
      // Starts false, so wheel zoom and drag panning do nothing until MapMovesEnabled is set to
      // true.
      MapMovesEnabled = false;

      // Each mouse command gets CanvasInputArgs; handlers read the sender and pull typed WPF event
      // args out of it with GetArgs.
      MouseWheelCommand = new RelayCommand<CanvasInputArgs>(OnMouseWheel);
      MouseLeftButtonDownCommand = new RelayCommand<CanvasInputArgs>(OnMouseLeftButtonDown);
      MouseLeftButtonUpCommand = new RelayCommand<CanvasInputArgs>(OnMouseLeftButtonUp);
      MouseMoveCommand = new RelayCommand<CanvasInputArgs>(OnMouseMove);
      MouseDownCommand = new RelayCommand<CanvasInputArgs>(OnMouseDown);
      WindowMouseMoveCommand = new RelayCommand<CanvasInputArgs>(OnWindowMouseMove);
    }



    // Commands
    public ICommand ImportMapCommand { get; }
    public ICommand RemoveScaleDataCommand { get; }
    public RelayCommand<CanvasInputArgs> MouseWheelCommand { get; }
    public RelayCommand<CanvasInputArgs> MouseLeftButtonDownCommand { get; }
    public RelayCommand<CanvasInputArgs> MouseLeftButtonUpCommand { get; }
    public RelayCommand<CanvasInputArgs> MouseMoveCommand { get; }
    public RelayCommand<CanvasInputArgs> MouseDownCommand { get; }
    public RelayCommand<CanvasInputArgs> WindowMouseMoveCommand { get; }


    // Events sent to obstacle View Model
    public event EventHandler<ObstacleKmAngleChangedEventArgs> ObstacleRouteKmAngleChanged;
    /// <summary>
    /// ObstacleRouteKmAngleChanged carries one obstacle's new kilometre and angle from the
    /// all-obstacles recalculation; AnyObstaclesDataChanged is raised after every recalculated
    /// obstacle.
    /// </summary>
    public event EventHandler AnyObstaclesDataChanged;


    // Currenlty used canvas references -------------------------------
    public Canvas CanvasTopView { get; set; }
    /// <summary>
    /// CanvasTopView holds the drawn lines and is the element zoomed through its RenderTransform;
    /// CanvasTopViewBase is the reference for pan mouse positions; MainAppGrid anchors the prompt
    /// popup.
    /// </summary>
    public Canvas CanvasTopViewBase { get; set; }
    public Grid MainAppGrid { get; set; }


    /// <summary>
    /// Key of the scale line in DrawnedElements; also compared with element names in
    /// RemoveScaleData and GivePolylineColor.
    /// </summary>
    public string scaleName
    {
      get { return Model.scaleName; }
      set { Model.scaleName = value; }
    }

    /// <summary>
    /// Key of the route line in DrawnedElements; the all-obstacles recalculation stops when no
    /// entry uses it.
    /// </summary>
    public string routeName
    {
      get { return Model.routeName; }
      set { Model.routeName = value; }
    }

    /// <summary>
    /// Only this pass-through property raises a change notification. Conversions cast it with "as
    /// BitmapImage", so another ImageSource type yields no bitmap-pixel points.
    /// </summary>
    public ImageSource LoadedImage
    {
      get => Model.LoadedImage;
      set { Model.LoadedImage = value; NotifyChange(nameof(LoadedImage)); }
    }

    /// <summary>
    /// Kept so RebuildVisualsIfLoadingDataCreatedWithoutBC can reload the bitmap from disk; it
    /// raises no notification.
    /// </summary>
    public string LoadedImagePath
    {
      get => Model.LoadedImagePath;
      set { Model.LoadedImagePath = value; }
    }

    /// <summary>
    /// Bitmap pixel offset from the canvas left edge; negative when the image is wider than the
    /// canvas.
    /// </summary>
    public double ImageLeft
    {
      get => _imageLeft;
      set { _imageLeft = value; NotifyChange(nameof(ImageLeft)); }
    }

    public double ImageTop
    {
      get => _imageTop;
      set { _imageTop = value; NotifyChange(nameof(ImageTop)); }
    }

    /// <summary>
    /// Gates wheel zoom and drag panning; the MapMode setter clears it when a picking mode starts.
    /// </summary>
    public bool MapMovesEnabled
    {
      get => _mapMovesEnabled;
      set { _mapMovesEnabled = value; NotifyChange(nameof(MapMovesEnabled)); }
    }

    public TopViewMapMode MapMode // used for definig why points are picked up
    {
      get => _mapMode;
      set
      {
        _mapMode = value;
        NotifyChange(nameof(MapMode));
        // Starts point picking for the line that belongs to the new mode, or closes the prompt if
        // that line already has both points.
        if (_mapMode != TopViewMapMode.None && MapMovesEnabled) { MapMovesEnabled = false; } // picking up a point can not move a map

        if (_mapMode != TopViewMapMode.None)
        {
          SetMapScale_AddRouteLine_AddObstacleAxisLine();
        }

        // Leaving every mode drops the current line, so later clicks no longer pick or drag
        // points.
        if (_mapMode == TopViewMapMode.None && CurrentDrawnedElement != null) { CurrentDrawnedElement = null; }

        if (_mapMode != TopViewMapMode.AddingObstacleAxis) { RemoveGripHightlightRectangles(); }
        // SetMapScale_AddRouteLine_AddObstacleAxisLine has already run, so PointPickingUpMode is
        // None here only when the axis is complete or that call returned early. The highlights are
        // redrawn only when the dictionary holds exactly three entries.
        if (_mapMode == TopViewMapMode.AddingObstacleAxis && PointPickingUpMode == MapPointPickingUpMode.None && CurrentObstacle != null && DrawnedElements != null && DrawnedElements.Count == 3)
        {
          string key = CurrentObstacle.Id.ToString();
          if (DrawnedElements.ContainsKey(key))
          {
            CurrentDrawnedElement = DrawnedElements[key];
            if (CurrentDrawnedElement.P1 != null && CurrentDrawnedElement.P2 != null &&
            CurrentDrawnedElement.borderLines != null && CurrentDrawnedElement.borderLines.Count > 0)
            {
              // Earlier highlights go first so only one pair of orange rectangles is on the
              // canvas.
              RemoveGripHightlightRectangles();
              AddSingleGripHighlight(CurrentDrawnedElement.P1, true);
              AddSingleGripHighlight(CurrentDrawnedElement.P2, false);
            }
          }
        }
      }
    }

    /// <summary>
    /// Plain property with no notification; steps None → PickingFirstPoint → PickingSecondPoint →
    /// None during a two-click line definition.
    /// </summary>
    public MapPointPickingUpMode PointPickingUpMode { get; set; }
    /// <summary>
    /// Bitmap-pixel length of the scale line, truncated to int when derived from the line. Each set
    /// recalculates every obstacle's kilometre and angle and rebuilds all border lines, so setting
    /// both scale values, as RemoveScaleData does, runs that work twice.
    /// </summary>
    public int ScalePixels
    {
      get => Model.ScalePixels;
      set
      {
        Model.ScalePixels = value;
        NotifyChange(nameof(ScalePixels));
        CalculateNewRouteKmAndAngleForAllObstaclesAndPassDataToObstaclesVM();
        RecreateAllObstacleBorderLines_whileScalePxOrMetersOrObstacleDataChanged();
      }
    }

    /// <summary>
    /// Real length matching ScalePixels; ScaleMeters / ScalePixels converts bitmap pixels to
    /// length, e.g. 50 over 200 px gives 0.25 per pixel.
    /// </summary>
    public double ScaleMeters
    {
      get => Model.ScaleMeters;
      set
      {
        Model.ScaleMeters = value;
        NotifyChange(nameof(ScaleMeters));
        CalculateNewRouteKmAndAngleForAllObstaclesAndPassDataToObstaclesVM();
        RecreateAllObstacleBorderLines_whileScalePxOrMetersOrObstacleDataChanged();
      }
    }


    // Drawned Map elements
    private Dictionary<string, TopViewMapDrawnElements> DrawnedElements
    {
      // Keys are scaleName, routeName and obstacle Id strings; values hold the canvas points,
      // bitmap points, polylines, grips and border lines of each line.
      get => Model.DrawnedElements;
      set
      {
        Model.DrawnedElements = value;
        NotifyChange(nameof(DrawnedElements));
      }
    }

    // Currently drawned map element
    public TopViewMapDrawnElements CurrentDrawnedElement
    {
      get => _currentDrawnedElement;
      set
      {
        _currentDrawnedElement = value;
        NotifyChange(nameof(CurrentDrawnedElement));
      }
    }

    // The obstacle that is currently active
    public IObstacle CurrentObstacle
    {
      get => _currentObstacle;
      set
      {
        // Switching to another obstacle while a complete line is current removes the old
        // highlights before the new obstacle is stored.
        if (_currentObstacle != value && CurrentDrawnedElement != null && CurrentDrawnedElement.P1 != null && CurrentDrawnedElement.P2 != null)
        {
          RemoveGripHightlightRectangles();
        }

        _currentObstacle = value;

        // Only in axis mode does a new obstacle also select its line: picking starts if the axis
        // is incomplete, otherwise its ends are highlighted.
        if (_currentObstacle != null && MapMode == TopViewMapMode.AddingObstacleAxis)
        {
          string key = CurrentObstacle.Id.ToString();
          if (DrawnedElements != null && DrawnedElements.ContainsKey(key))
          {
            CurrentDrawnedElement = DrawnedElements[key];
            // This call selects the same entry again and may open the first-point prompt; it also
            // resets PointPickingUpMode.
            SetMapScale_AddRouteLine_AddObstacleAxisLine();

            if (CurrentDrawnedElement.P1 != null && CurrentDrawnedElement.P2 != null)
            {
              RemoveGripHightlightRectangles();
              AddSingleGripHighlight(CurrentDrawnedElement.P1, true);
              AddSingleGripHighlight(CurrentDrawnedElement.P2, false);
            }
          }
        }
      }
    }

    // The start of the coordinate system on the route (kilometer 0+000) determined by user
    public double InitialRouteKm
    {
      // Added to every computed kilometre, so changing it recalculates and re-sends the values of
      // all obstacles.
      get => _initialRouteKm;
      set
      {
        _initialRouteKm = value;
        CalculateNewRouteKmAndAngleForAllObstaclesAndPassDataToObstaclesVM();
      }
    }

    private double _initialRouteKm; // Stores initial value sent from TopViewVM

    #endregion



    #region METHODS 


    /// <summary>
    /// Both exception types are shown as a warning. Anything changed before the failure stays
    /// changed, such as a cleared previous image.
    /// </summary>
    private void ImportMap()
    {
      try
      {
        ImportMapInternal();
      }
      catch (GeneratorException ex)
      {
        NotificationService.Instance.Warning(ex.Message);
      }
      catch (Exception ex)
      {
        NotificationService.Instance.Warning(ex.Message);
      }
    }

    private void ImportMapInternal()
    {
      // Ending any active mode first clears the current line and highlights, so the import cannot
      // leave a half-picked line.
      MapMode = TopViewMapMode.None;
      MessageBoxResult result = MessageBoxResult.Yes;

      // Confirmation is asked only when a map is already loaded; answering Yes clears it before
      // the dialog opens, so cancelling the dialog leaves no map.
      if (LoadedImage != null)
      {
        result = MessageBox.Show("Mapa została już wczytana. Czy usunąć istniejącą, by umożliwić ponowne podegranie pliku?",
                                         "Wczytywanie nowej mapy", MessageBoxButton.YesNo, MessageBoxImage.Question);
        if (result == MessageBoxResult.Yes)
        {
          LoadedImage = null;
          LoadedImagePath = null;
        }
      }

      if (result != MessageBoxResult.Yes)
        return;

      // The dialog starts in the folder read through lastPathFile; an empty or whitespace result
      // means the user cancelled and the method ends quietly.
      string path = FilesOper.OpenFileDialog_GetPicturePath(FilesOper.GetLastDirectory(lastPathFile), lastPathFile);

      if (string.IsNullOrWhiteSpace(path))
        return; // użytkownik anulował

      // STRUCTURAL VALIDATION
      Guard.FileExists(path);
      // Guard failures here throw and reach ImportMap's handlers, which show the message.
      ValidateImageExtension(path);

      BitmapImage bitmap = LoadBitmapImage(path);
      Guard.NotNull(bitmap,
          ErrorCodes.InvalidImage,
          "Nie udało się wczytać obrazu mapy.");

      // Image and path are stored before the canvas checks, so a missing canvas reports a warning
      // after the new map is already assigned.
      LoadedImage = bitmap;
      LoadedImagePath = path;

      // Does nothing until the canvas has a size, because CenterImage needs a positive ActualWidth
      // and ActualHeight.
      CenterImage();

      Guard.NotNull(CanvasTopView,
          ErrorCodes.NullReference,
          "CanvasTopView jest nullem.");

      Guard.NotNull(CanvasTopViewBase,
          ErrorCodes.NullReference,
          "CanvasTopViewBase jest nullem.");

      Draftsman.WysrodkujOrazSkalujMyCanvasa(
          CanvasTopView,
          CanvasTopViewBase,
          initialOffset: true,
          withInitial: true);

      // Notification
      MapMovesEnabled = false;
      // Panning stays disabled after import; MapMovesEnabled must be set true before the map can
      // be moved or zoomed.
      NotificationService.Instance.Success("Pomyślnie zaimportowano obraz mapy");
    }

    /// <summary>
    /// Case-insensitive check: "Map.PNG" becomes ".png" and passes; ".gif" or a file with no
    /// extension fails with InvalidImage.
    /// </summary>
    private void ValidateImageExtension(string path)
    {
      string[] allowed = { ".bmp", ".png", ".jpg", ".jpeg" };

      string ext = System.IO.Path.GetExtension(path)?.ToLower();

      Guard.IsTrue(
          allowed.Contains(ext),
          ErrorCodes.InvalidImage,
          "Nieobsługiwany format pliku: " + ext);
    }

    /// <summary>
    /// OnLoad decodes the whole file during EndInit, and Freeze makes the bitmap read-only so it
    /// can be shared. Any failure, including a path that new Uri cannot parse, is rethrown as a
    /// GeneratorException with the InvalidImage code.
    /// </summary>
    private BitmapImage LoadBitmapImage(string path)
    {
      try
      {
        var img = new BitmapImage();
        img.BeginInit();
        img.CacheOption = BitmapCacheOption.OnLoad; // zamyka plik po wczytaniu
        img.UriSource = new Uri(path);
        img.EndInit();
        img.Freeze();
        return img;
      }
      catch (Exception)
      {
        throw new GeneratorException(
            ErrorCodes.InvalidImage.ToString(),
            "Nie udało się odczytać pliku obrazu:\n" + path);
      }
    }


    /// <summary>
    /// Alternative import path: FilesOper.OpenFileDialog_CatchPicture returns the image itself,
    /// LoadedImagePath is not updated, no extension check is made, and panning is switched on when
    /// an image comes back.
    /// </summary>
    private void ImportMap2()
    {
      MapMode = TopViewMapMode.None;
      MessageBoxResult result = MessageBoxResult.Yes;

      if (LoadedImage != null)
      {
        result = MessageBox.Show("Mapa została już wczytana. Czy usunąć istniejącą, by umożliwić ponowne podegranie pliku?",
                                         "Wczytywanie nowej mapy", MessageBoxButton.YesNo, MessageBoxImage.Question);
        if (result == MessageBoxResult.Yes) { LoadedImage = null; }
      }

      if (result == MessageBoxResult.Yes)
      {
        string initialDirectory = FilesOper.GetLastDirectory(lastPathFile);
        LoadedImage = FilesOper.OpenFileDialog_CatchPicture(initialDirectory, lastPathFile);
        CenterImage();
        Draftsman.WysrodkujOrazSkalujMyCanvasa(CanvasTopView, CanvasTopViewBase, initialOffset: true, withInitial: true);
        if (LoadedImage != null) { MapMovesEnabled = true; }
      }
    }

    /// <summary>
    /// Uses bitmap pixel sizes: a canvas of 800×600 and an image of 1000×500 px give ImageLeft -100
    /// and ImageTop 50.
    /// </summary>
    public void CenterImage()
    {
      if (CanvasTopView == null) return;

      double canvasWidth = CanvasTopView.ActualWidth;
      double canvasHeight = CanvasTopView.ActualHeight;

      if (LoadedImage is BitmapSource bmp && canvasWidth > 0 && canvasHeight > 0)
      {
        ImageLeft = (canvasWidth - bmp.PixelWidth) / 2.0;
        ImageTop = (canvasHeight - bmp.PixelHeight) / 2.0;
      }
    }

    /// <summary>
    /// Each of the three picking modes chooses the dictionary key and prompt colour. The method
    /// returns early when there is no image, no current obstacle in axis mode, or no entry for the
    /// key.
    /// </summary>
    private void SetMapScale_AddRouteLine_AddObstacleAxisLine()
    {
      if (LoadedImage == null) return;

      string key = String.Empty;
      SolidColorBrush popupBackgroundBrush = null;

      if (MapMode == TopViewMapMode.DefiningScale)
      {
        key = scaleName;
        popupBackgroundBrush = Options.brushPickingScalePopUp;
      }

      if (MapMode == TopViewMapMode.AddingRouteLine)
      {
        key = routeName;
        popupBackgroundBrush = Options.brushPickingRoutePopUp;
      }

      if (MapMode == TopViewMapMode.AddingObstacleAxis)
      {
        if (CurrentObstacle == null) return;
        key = CurrentObstacle.Id.ToString();
        popupBackgroundBrush = Options.brushDistinctColor;
      }

      if (DrawnedElements == null || !DrawnedElements.ContainsKey(key)) return;

      CurrentDrawnedElement = DrawnedElements[key];

      if (CurrentDrawnedElement == null) return;


      // Point picking starts only when the line is incomplete. A complete line is edited by
      // dragging its grips instead, so picking left from another line ends here.
      if (CurrentDrawnedElement.P1 == null || CurrentDrawnedElement.P2 == null)
      {
        // The first-point prompt appears only for an incomplete line; OnMouseLeftButtonDown then
        // fills P1 and P2 on the next two clicks.
        PointPickingUpMode = MapPointPickingUpMode.PickingFirstPoint;
        ShowPopUpUnderTheControl("Wskaż pierwszy punkt linii\nlub użyj ESC, by zakończyć", popupBackgroundBrush);
      }
      else { PointPickingUpMode = MapPointPickingUpMode.None; codePopup.IsOpen = false; }
    }

    /// <summary>
    /// Acts only when the current line is the scale line and both its polyline references are set;
    /// otherwise the request is ignored.
    /// </summary>
    private void RemoveScaleData()
    {
      if (CurrentDrawnedElement == null || CurrentDrawnedElement.Name != scaleName) { return; }
      if (CurrentDrawnedElement.polyline is null || CurrentDrawnedElement.polylineOld is null) { return; }

      CanvasTopView.Children.Remove(CurrentDrawnedElement.polyline);
      CanvasTopView.Children.Remove(CurrentDrawnedElement.polylineOld);
      CanvasTopView.Children.Remove(CurrentDrawnedElement.rectP1);
      CanvasTopView.Children.Remove(CurrentDrawnedElement.rectP2);
      // After the visuals are gone the stored points are cleared, so the next DefiningScale
      // session starts with first-point picking.
      CurrentDrawnedElement.ClearData();

      // Zeroing the scale makes the all-obstacles recalculation send kilometre 0 and stops border
      // creation, which needs a non-zero ScaleMeters.
      ScalePixels = 0;
      ScaleMeters = 0;
      MapMode = TopViewMapMode.None;
    }

    /// <summary>
    /// Builds a fresh TextBlock for each prompt and opens the popup next to the current mouse
    /// position over MainAppGrid.
    /// </summary>
    private void ShowPopUpUnderTheControl(string tekst, System.Windows.Media.Brush backgroundBrush)
    {
      var textBlock = new TextBlock
      {
        Text = tekst,
        Background = backgroundBrush,
        Foreground = Brushes.Black,
        Padding = new Thickness(10, 5, 10, 5),
        FontSize = 13
      };

      codePopup.Child = textBlock;

      Point mousePosition = Mouse.GetPosition(MainAppGrid);
      UpdatePopUpPosition(mousePosition);
      codePopup.IsOpen = true;
    }

    /// <summary>
    /// Offsets are taken from the mouse over MainAppGrid, e.g. mouse (200,150) gives offsets
    /// (205,145) with Top placement; OnWindowMouseMove calls this on every move, so the popup
    /// follows the cursor.
    /// </summary>
    private void UpdatePopUpPosition(Point mousePosition)
    {
      codePopup.PlacementTarget = MainAppGrid;
      codePopup.Placement = PlacementMode.Top;
      codePopup.HorizontalOffset = mousePosition.X + 5;
      codePopup.VerticalOffset = mousePosition.Y - 5;
    }

    /// <summary>
    /// Proportional mapping with truncation: canvas 800 wide, bitmap 1600 px, X 123.7 → 247.4 →
    /// 247. A null point or bitmap gives null, and the bitmap copy of that end is then null.
    /// </summary>
    private CDMPunkt ConvertCanvasPointToBmpPoint(CDMPunkt pktCanvas, BitmapImage bitmapImage, Canvas canvas)
    {
      if (pktCanvas == null || bitmapImage == null) { return null; }

      int x_bmp = (int)(pktCanvas.X / canvas.ActualWidth * bitmapImage.PixelWidth);
      int y_bmp = (int)(pktCanvas.Y / canvas.ActualHeight * bitmapImage.PixelHeight);

      return new CDMPunkt(x_bmp, y_bmp);
    }

    /// <summary>
    /// Reverse of the mapping above without truncation, e.g. 247 → 123.5, so a round trip can move
    /// a point by up to one bitmap pixel.
    /// </summary>
    private CDMPunkt ConvertBmpPointToCanvasPoint(CDMPunkt pktBmp, BitmapImage bitmapImage, Canvas canvas)
    {
      if (pktBmp == null || bitmapImage == null) { return null; }

      double x_canvas = pktBmp.X * canvas.ActualWidth / bitmapImage.PixelWidth;
      double y_canvas = pktBmp.Y * canvas.ActualHeight / bitmapImage.PixelHeight;

      return new CDMPunkt(x_canvas, y_canvas);
    }




    // Procedures for moving and scalling background picture
    private void OnMouseWheel(CanvasInputArgs args)
    {
      // Each wheel notch scales by 1.1 around the cursor; ScaleAtPrepend applies the scale in the
      // canvas's own coordinates first, so the map point under the cursor stays in place.
      if (!MapMovesEnabled) return;
      var e = args.GetArgs<MouseWheelEventArgs>();
      if (args.Sender is Canvas canvas)
      {
        // Marks the wheel event handled so parents do not scroll as well.
        e.Handled = true;
        Point mousePos = e.MouseDevice.GetPosition(CanvasTopView);
        Matrix matrix = CanvasTopView.RenderTransform.Value;
        if (e.Delta > 0)
        {
          matrix.ScaleAtPrepend(1.1, 1.1, mousePos.X, mousePos.Y);

        }
        else
        {
          matrix.ScaleAtPrepend(1 / 1.1, 1 / 1.1, mousePos.X, mousePos.Y);
        }

        // Zoom-out stops at 0.1: from 1.0, 24 notches give about 0.102 and are accepted, the 25th
        // would give about 0.092 and is rejected.
        if (matrix.M11 > 0.1)
        {
          CanvasTopView.RenderTransform = new MatrixTransform(matrix);
        }

      }
    }
    /// <summary>
    /// A press starts panning in None mode, and the same press then goes on through point picking
    /// and grip grabbing for the current line.
    /// </summary>
    private void OnMouseLeftButtonDown(CanvasInputArgs args)
    {
      var e = args.GetArgs<MouseButtonEventArgs>();
      var currentElement = args.Sender;

      if (MapMode == TopViewMapMode.None) // moving Canvas
      {
        if (!MapMovesEnabled)
          return;

        if (bt_Move_Pressed)
        {
          // Capturing the pressed element keeps mouse moves arriving even when the cursor leaves
          // it during a pan.
          source_myCanvas = (UIElement)currentElement;
          Mouse.Capture(source_myCanvas);

          mouseCapturedOnTopViewCanvas = true;
          x_upCanvasTopView = Canvas.GetLeft(source_myCanvas);
          x_baseCanvasTopView = e.GetPosition(CanvasTopViewBase).X;

          y_upCanvasTopView = Canvas.GetTop(source_myCanvas);
          y_baseCanvasTopView = e.GetPosition(CanvasTopViewBase).Y;
        }
      }

      // Position is taken relative to CanvasTopView, so stored points are in the canvas's own
      // units and unaffected by zoom and pan.
      Point location = e.MouseDevice.GetPosition(CanvasTopView);

      if (CurrentDrawnedElement == null) { return; }

      // Read before SetPoints, which ends the picking: the route and an obstacle axis are
      // recalculated once their second point is placed.
      bool pickingSecondPoint = PointPickingUpMode == MapPointPickingUpMode.PickingSecondPoint;

      // --------------------------------------------------------- picking up scale line points
      if (MapMode == TopViewMapMode.DefiningScale)
      {
        // Once the second point is placed the mode is None and ScalePixels is set from the bitmap
        // points, e.g. (100,50) to (400,450) gives 500. The same happens on any click while the
        // scale line is already complete, because SetPoints then returns at once.
        SetPoints_P1P2_whileMouseLeftButtonDown(location, CurrentDrawnedElement, Options.brushPickingScalePopUp);
        if (PointPickingUpMode == MapPointPickingUpMode.None)
        {
          // --- update ScalePixels, which now depends on line CurrentDrawnedElement
          ScalePixels = (int)CDM.Dist(CurrentDrawnedElement.P2_bmp, CurrentDrawnedElement.P1_bmp);
        }
      }
      // --------------------------------------------------------- picking point up for road route
      if (MapMode == TopViewMapMode.AddingRouteLine)
      {
        SetPoints_P1P2_whileMouseLeftButtonDown(location, CurrentDrawnedElement, Options.brushPickingRoutePopUp);
        if (pickingSecondPoint)
        {
          CalculateNewRouteKmAndAngleForAllObstaclesAndPassDataToObstaclesVM();
        }
      }
      // --------------------------------------------------------- picking up axis line for one of obstacles
      if (MapMode == TopViewMapMode.AddingObstacleAxis)
      {
        SetPoints_P1P2_whileMouseLeftButtonDown(location, CurrentDrawnedElement, Options.brushDistinctColor);
        if (pickingSecondPoint)
        {
          CalculateCurrentObstacleRouteKm_and_Angle(CurrentObstacle);
        }
      }

      // --------------------------------------------------------- moving points when they are defined earlier
      if (MapMode != TopViewMapMode.None && PointPickingUpMode == MapPointPickingUpMode.None)
      {
        // Grips are grabbed only on a complete line, outside picking. The hover handler comes off
        // and the drag handlers go on; CanDrawing_MouseUp_MovingEndPoint reverses this.
        if (MouseIsOverGrip(location, CurrentDrawnedElement, ref pointNr))
        {
          CanvasTopView.MouseMove -= CanDrawing_MouseMove_NotDown;
          CanvasTopView.MouseMove += CanDrawing_MouseMove_MovingEndPoint;
          CanvasTopView.MouseUp += CanDrawing_MouseUp_MovingEndPoint;


          var mousePointOnRectCenter = new Point();
          CDMPunkt pt = pointNr == 0 ? CurrentDrawnedElement.P1 : CurrentDrawnedElement.P2;
          mousePointOnRectCenter = new System.Windows.Point(pt.X, pt.Y);
          // Example: grip centre (300,200) and click (304,197) give OffsetX -4 and OffsetY 3.
          OffsetY = mousePointOnRectCenter.Y - location.Y;
          OffsetX = mousePointOnRectCenter.X - location.X;
        }
      }

    }

    /// <summary>
    /// Handles one click of the two-click definition: the first click stores P1 and advances to
    /// PickingSecondPoint; the second stores P2, ends picking, draws grips and, for an obstacle
    /// axis, borders and highlights.
    /// </summary>
    private void SetPoints_P1P2_whileMouseLeftButtonDown(Point location, TopViewMapDrawnElements elem, Brush backgroundBrush)
    {
      if (PointPickingUpMode == MapPointPickingUpMode.None) { return; }  // No more points left to add


      // Removing a handler that is not attached does nothing, so this is harmless when hover
      // tracking was never on.
      CanvasTopView.MouseMove -= CanDrawing_MouseMove_NotDown;

      if (PointPickingUpMode == MapPointPickingUpMode.PickingFirstPoint) // New Line definition
      {
        elem.P1 = new CDMPunkt(location.X, location.Y);
        var imageSource = LoadedImage as BitmapImage;
        // The bitmap copy is what kilometre and scale calculations read.
        elem.P1_bmp = (ConvertCanvasPointToBmpPoint(elem.P1, imageSource, CanvasTopView));
        ShowPopUpUnderTheControl("Wskaż drugi punkt linii\nlub użyj ESC, by zakończyć", backgroundBrush);
      }

      if (PointPickingUpMode == MapPointPickingUpMode.PickingSecondPoint) // New Line definition
      {
        // The latest mouse-move preview is taken off before P2 is fixed.
        CanvasTopView.Children.Remove(elem.polyline);

        elem.P2 = new CDMPunkt(location.X, location.Y);
        var imageSource = LoadedImage as BitmapImage;
        elem.P2_bmp = (ConvertCanvasPointToBmpPoint(elem.P2, imageSource, CanvasTopView));
        // Borders are computed only for obstacle axes and need a non-zero ScaleMeters, a loaded
        // image and a current obstacle.
        if (MapMode == TopViewMapMode.AddingObstacleAxis)
        { AddSubelement_drawnObstacleBorders(elem, false); }


        PointPickingUpMode = MapPointPickingUpMode.None;
      }

      if (PointPickingUpMode == MapPointPickingUpMode.PickingFirstPoint)
      {
        // end of definition of P1. Expecting user to pick up P2
        PointPickingUpMode = MapPointPickingUpMode.PickingSecondPoint;
        return;
      }

      else
      {
        // obie rodzaje definicji osi (edycja poprzez przeciąganie jej końców (zgad hata) i definicja za pomocą dwóch kliknięć) przenoszą nas tutaj:

        PointPickingUpMode = MapPointPickingUpMode.None;
        codePopup.IsOpen = false;
        // New grip rectangles replace the references held in rectP1 and rectP2.
        AddSingleGripRectangleAtTheEndOfPolyline(elem.P1, elem, true);
        AddSingleGripRectangleAtTheEndOfPolyline(elem.P2, elem, false);

        if (MapMode == TopViewMapMode.AddingObstacleAxis)
        {
          AddSingleGripHighlight(elem.P1, true);
          AddSingleGripHighlight(elem.P2, false);
        }
      }
    }

    /// <summary>
    /// Fills elem.borderLines with offset lines whose widths come from CurrentObstacle's results.
    /// Entries are added with Dictionary.Add, so callers must clear the dictionary first, or a
    /// duplicate border type throws.
    /// </summary>
    private void AddSubelement_drawnObstacleBorders(TopViewMapDrawnElements elem, bool recreation)
    {
      if (elem == null) { return; }
      if (CurrentObstacle == null) { return; }
      if (ScaleMeters == 0) { return; }
      if (LoadedImage == null) { return; }

      // recreation lets a scale change rebuild borders in any mode; otherwise borders are built
      // only in axis mode.
      if (MapMode == TopViewMapMode.AddingObstacleAxis || recreation)
      {
        if (elem.borderLines == null)
        { elem.borderLines = new Dictionary<ObsBorderType, TopViewMapDrawnBorders>(); }

        BitmapImage btm = LoadedImage as BitmapImage;

        // Create OOL borders
        var OOL = new TopViewMapDrawnBorders(ObsBorderType.OOL);
        AddSubelement_drawnObstacleBorders_single(elem, OOL, CurrentObstacle.Results.LeftAxisDistans, btm, OffsetSide.L, ObsBorderType.OOL);

        // Create OOP borders
        var OOP = new TopViewMapDrawnBorders(ObsBorderType.OOP);
        AddSubelement_drawnObstacleBorders_single(elem, OOP, CurrentObstacle.Results.RightAxisDistans, btm, OffsetSide.P, ObsBorderType.OOP);

        // Strip borders PDL and PDP are created only when either dividing-strip width is positive;
        // when both are zero the dictionary holds at most OOL and OOP.
        if (CurrentObstacle.Results.RoadDividingStripWidth_Left > 0 || CurrentObstacle.Results.RoadDividingStripWidth_Right > 0)
        {
          // Create lewy PDL borders
          var PDL = new TopViewMapDrawnBorders(ObsBorderType.PDL);
          AddSubelement_drawnObstacleBorders_single(elem, PDL, CurrentObstacle.Results.RoadDividingStripWidth_Left, btm, OffsetSide.L, ObsBorderType.PDL);

          // Create prawy PDP borders
          var PDP = new TopViewMapDrawnBorders(ObsBorderType.PDP);
          AddSubelement_drawnObstacleBorders_single(elem, PDP, CurrentObstacle.Results.RoadDividingStripWidth_Right, btm, OffsetSide.P, ObsBorderType.PDP);
        }
      }
    }

    private void AddSubelement_drawnObstacleBorders_single(TopViewMapDrawnElements elem, TopViewMapDrawnBorders bline, double distToCalculate,
      BitmapImage btm, OffsetSide side, ObsBorderType obt)
    {
      // Converts a length to canvas units: 6 with ScalePixels 200 and ScaleMeters 50 is 24 bitmap
      // pixels, and with canvas 800 over bitmap 1600 becomes 12 canvas units.
      double dist = distToCalculate * ScalePixels / ScaleMeters * CanvasTopView.ActualWidth / btm.PixelWidth; // the value for screen resolution

      // Create OOL borders
      List<CDMPunkt> lstOOL = CDM.OffsetLine(elem.P1, elem.P2, dist, side);
      // When CDM.OffsetLine gives fewer than two points this border type is left out, and the
      // drawing step skips it.
      if (lstOOL == null || lstOOL.Count < 2) { return; }
      bline.P1 = lstOOL[0];
      bline.P2 = lstOOL[1];
      bline.P1_bmp = ConvertCanvasPointToBmpPoint(bline.P1, btm, CanvasTopView);
      bline.P2_bmp = ConvertCanvasPointToBmpPoint(bline.P2, btm, CanvasTopView);
      elem.borderLines.Add(obt, bline);
    }

    /// <summary>
    /// Called from both scale setters, so every line with a border dictionary is rebuilt for the
    /// new scale.
    /// </summary>
    private void RecreateAllObstacleBorderLines_whileScalePxOrMetersOrObstacleDataChanged()
    {
      if (DrawnedElements == null) { return; }

      foreach (TopViewMapDrawnElements elem in DrawnedElements.Values)
      {
        RecreateOneObstacleBorderLines_whileScalePxOrMetersOrObstacleDataChanged(elem);
      }
    }

    /// <summary>
    /// Only lines that already have a border dictionary are rebuilt; lines without one are left
    /// untouched.
    /// </summary>
    private void RecreateOneObstacleBorderLines_whileScalePxOrMetersOrObstacleDataChanged(TopViewMapDrawnElements elem)
    {
      if (elem == null) { return; }

      if (elem.borderLines != null)
      {
        // 1. remove drawned polylines

        foreach (TopViewMapDrawnBorders bline in elem.borderLines.Values)
        {
          CanvasTopView.Children.Remove(bline.polyline);
          CanvasTopView.Children.Remove(bline.polylineOld);
        }

        // 2. remove pairs by clearing
        elem.borderLines.Clear();

        // 3. recreate by using old procedure
        AddSubelement_drawnObstacleBorders(elem, true);

        // 4. drow new pairs
        RedrawPolyline(elem);
      }
    }

    /// <summary>
    /// Ends panning only; grip dragging is ended by the separate MouseUp handler on CanvasTopView.
    /// </summary>
    private void OnMouseLeftButtonUp(CanvasInputArgs args)
    {
      Mouse.Capture(null);
      mouseCapturedOnTopViewCanvas = false;
    }

    /// <summary>
    /// Pans in None mode while the press is captured, and shows a second-point preview while
    /// picking.
    /// </summary>
    private void OnMouseMove(CanvasInputArgs args)
    {
      var e = args.GetArgs<MouseEventArgs>();
      var currentElement = args.Sender;
      // Moving Canvas
      if (MapMode == TopViewMapMode.None && PointPickingUpMode == MapPointPickingUpMode.None) // moving Canvas
      {
        if (bt_Move_Pressed && mouseCapturedOnTopViewCanvas)
        {
          if (!MapMovesEnabled)
            return;

          double x_newPosition = e.GetPosition(CanvasTopViewBase).X;
          double y_newPosition = e.GetPosition(CanvasTopViewBase).Y;

          // Incremental pan: Left 100, previous mouse x 300, new x 320 gives Left 120 and a new
          // base of 320.
          x_upCanvasTopView = x_upCanvasTopView + (x_newPosition - x_baseCanvasTopView);
          Canvas.SetLeft(source_myCanvas, x_upCanvasTopView);
          x_baseCanvasTopView = x_newPosition;

          y_upCanvasTopView = y_upCanvasTopView + (y_newPosition - y_baseCanvasTopView);
          Canvas.SetTop(source_myCanvas, y_upCanvasTopView);
          y_baseCanvasTopView = y_newPosition;
        }
      }

      // Drawing a couple of points to form axis lines
      if (PointPickingUpMode == MapPointPickingUpMode.PickingSecondPoint)
      {
        if (CurrentDrawnedElement == null) { return; }

        // get relative position
        var c = (Canvas)currentElement;
        // The sender is cast to Canvas and the position is taken relative to it.
        var mousePos = e.GetPosition(c);

        if (MapMode != TopViewMapMode.None) { SetP2andDrawPolyline_OnMouseMove(mousePos, CurrentDrawnedElement); }
      }
    }

    /// <summary>
    /// The preview uses a temporary end point and leaves elem.P2 untouched. Each move removes the
    /// polyline from two moves ago, so the previous preview stays visible next to the new one.
    /// </summary>
    private void SetP2andDrawPolyline_OnMouseMove(Point mousePos, TopViewMapDrawnElements elem)
    {
      // Runs while defining axis point P2
      // 1. Remove previously drawned polyline
      if (elem.polylineOld != null) { CanvasTopView.Children.Remove(elem.polylineOld); }


      //2. Create string with points coordinates
      CDMPunkt newP2 = new CDMPunkt(mousePos.X, mousePos.Y);
      PointCollection polylinePoints = new PointCollection();
      polylinePoints.Add(new Point(elem.P1.X, elem.P1.Y));
      polylinePoints.Add(new Point(newP2.X, newP2.Y));

      // 3. Sets polyline property
      elem.polylineOld = elem.polyline;
      elem.polyline = GiveSinglePolyline(polylinePoints, elem.lineBrush);

      // 4. Draw the polyline on the Canvas
      CanvasTopView.Children.Add(elem.polyline);
    }

    /// <summary>
    /// Full redraw from stored points: main line, any border lines present and, for the route, the
    /// bridge band. Returns at once for a line without both points.
    /// </summary>
    private void RedrawPolyline(TopViewMapDrawnElements elem)
    {
      if (elem == null || elem.P1 == null || elem.P2 == null) { return; }

      // Runs just in specific cases
      // 1. Remove previously drawned polyline
      if (elem.polylineOld != null) { CanvasTopView.Children.Remove(elem.polylineOld); }
      if (elem.polyline != null) { CanvasTopView.Children.Remove(elem.polyline); }


      //2. Create string with points coordinates
      PointCollection polylinePoints = new PointCollection();
      polylinePoints.Add(new Point(elem.P1.X, elem.P1.Y));
      polylinePoints.Add(new Point(elem.P2.X, elem.P2.Y));

      // Sets polyline property
      elem.polylineOld = elem.polyline;
      elem.polyline = GiveSinglePolyline(polylinePoints, elem.lineBrush);

      // Draw the polyline on the Canvas
      CanvasTopView.Children.Add(elem.polyline);

      if (elem.borderLines != null)
      {
        DrawSingleObstaclePolyline(elem, ObsBorderType.OOL);
        DrawSingleObstaclePolyline(elem, ObsBorderType.OOP);
        DrawSingleObstaclePolyline(elem, ObsBorderType.PDL);
        DrawSingleObstaclePolyline(elem, ObsBorderType.PDP);
      }

      if (elem.Name == routeName) { DrawSinglePolygonOfBridgeTopViewWhileRouteLineDefining(elem); }
    }

    /// <summary>
    /// Border types absent from the dictionary are skipped; every border uses the obstacle border
    /// brush whatever the line's own colour.
    /// </summary>
    private void DrawSingleObstaclePolyline(TopViewMapDrawnElements elem, ObsBorderType obt)
    {
      if (elem.borderLines.ContainsKey(obt))
      {
        TopViewMapDrawnBorders bline = elem.borderLines[obt];
        if (bline.polylineOld != null) { CanvasTopView.Children.Remove(bline.polylineOld); }
        if (bline.polyline != null) { CanvasTopView.Children.Remove(bline.polyline); }

        PointCollection polylinePoints = new PointCollection
        {
          new Point(bline.P1.X, bline.P1.Y),
          new Point(bline.P2.X, bline.P2.Y)
        };

        bline.polylineOld = bline.polyline;
        bline.polyline = GiveSinglePolyline(polylinePoints, Options.brushObstaclesBorders);
        CanvasTopView.Children.Add(bline.polyline);
      }
    }

    /// <summary>
    /// Defaults give a 3-unit stroke at 70% opacity; the point collection is used as passed.
    /// </summary>
    private Polyline GiveSinglePolyline(PointCollection points, SolidColorBrush stroke,
      double strokeThickness = 3, double opacity = 0.7)
    {
      Polyline polyline = new Polyline
      {
        Stroke = stroke,
        StrokeThickness = strokeThickness,
        Opacity = opacity,
        Points = points
      };
      return polyline;
    }

    /// <summary>
    /// Draws the bridge band over the route line; it needs both route points, an image and a
    /// non-zero scale.
    /// </summary>
    private void DrawSinglePolygonOfBridgeTopViewWhileRouteLineDefining(TopViewMapDrawnElements elem)
    {
      if (elem == null) { return; }
      if (elem.Name != routeName) { return; }
      if (elem.P1 == null || elem.P2 == null) { return; }
      if (LoadedImage == null) { return; }

      // Remove the previous polygon
      if (elem.bridgeTopViewPolygon != null) { CanvasTopView.Children.Remove(elem.bridgeTopViewPolygon); }

      // 1. obliczyć rozmiar w pixelach: pointsDist, UNwidth, ScaleMeters, ScalePixels
      if (ScalePixels == 0) { return; }
      if (ScaleMeters == 0) { return; }
      BitmapImage btm = LoadedImage as BitmapImage;
      // Canvas units per length unit: ScalePixels 200 and ScaleMeters 50 give 4 bitmap pixels, and
      // canvas 800 over bitmap 1600 halves that to 2.
      double dist = (1 * ScalePixels / ScaleMeters * CanvasTopView.ActualWidth / btm.PixelWidth);  // the value for screen resolution
      double localDist05width = 0.5 * UNwidth * dist;
      // Skew along X: half width 12 canvas units at 60° gives 12 / tan 60° ≈ 6.93; an angle that
      // rounds to 90.00 gives no skew, i.e. a plain rectangle.
      double D_x = Math.Round(UNangleDeg, 2) == 90 ? 0 : (0.5 * UNwidth * dist) / Math.Tan((UNangleDeg * Math.PI / 180));

      // 2. poprowadzić równoległe do linii trasy o dystansaach 0.5 x UNwidth
      Point Point1 = new Point(elem.P1.X + D_x, elem.P1.Y - localDist05width);
      Point Point2 = new Point(elem.P2.X + D_x, elem.P2.Y - localDist05width);
      Point Point3 = new Point(elem.P2.X - D_x, elem.P2.Y + localDist05width);
      Point Point4 = new Point(elem.P1.X - D_x, elem.P1.Y + localDist05width);

      PointCollection polygonPoints = new PointCollection
      {
        Point1,
        Point2,
        Point3,
        Point4
      };

      elem.bridgeTopViewPolygon = new Polygon
      {
        Points = polygonPoints,
        Stroke = System.Windows.Media.Brushes.Black,
        StrokeThickness = 1,
        Fill = Options.brushUNtopViewPolygon,
        Opacity = 0.5
      };

      CanvasTopView.Children.Add(elem.bridgeTopViewPolygon);
    }

    /// <summary>
    /// Grip is a 10×10 rectangle centred on the point (offset 5), drawn in the line's brush;
    /// MouseIsOverGrip adds 5 back to find its centre.
    /// </summary>
    private void AddSingleGripRectangleAtTheEndOfPolyline(CDMPunkt pt, TopViewMapDrawnElements elem, bool p1)
    {
      Rectangle rect = new Rectangle
      {
        Stroke = elem.lineBrush,
        StrokeThickness = 2,
        Height = 10,
        Width = 10
      };

      Canvas.SetLeft(rect, pt.X - 5);
      Canvas.SetTop(rect, pt.Y - 5);
      CanvasTopView.Children.Add(rect);

      if (p1) { elem.rectP1 = rect; } else { elem.rectP2 = rect; }
    }

    /// <summary>
    /// Highlight is 20×20 and centred on the point (offset 10), so it frames the 10×10 grip.
    /// </summary>
    private void AddSingleGripHighlight(CDMPunkt pt, bool p1)
    {
      Rectangle rect = new Rectangle
      {
        Stroke = Brushes.Orange,
        StrokeThickness = 2,
        Height = 20,
        Width = 20
      };

      Canvas.SetLeft(rect, pt.X - 10);
      Canvas.SetTop(rect, pt.Y - 10);
      CanvasTopView.Children.Add(rect);

      if (p1) { tempRectHL_p1 = rect; } else { tempRectHL_p2 = rect; }
    }

    /// <summary>
    /// Removes both highlights only when both exist; the references stay set, so a second call is a
    /// no-op on the canvas.
    /// </summary>
    private void RemoveGripHightlightRectangles()
    {
      if (!(tempRectHL_p1 == null || tempRectHL_p2 == null))
      {
        CanvasTopView.Children.Remove(tempRectHL_p1);
        CanvasTopView.Children.Remove(tempRectHL_p2);
      }
    }

    private void OnMouseDown(CanvasInputArgs args)
    {
      var e = args.GetArgs<MouseButtonEventArgs>();
      // A middle-button double click re-centres the canvas; withInitial is true only when the
      // state is not CreatedByBC.
      if (e.ChangedButton == MouseButton.Middle && e.ClickCount == 2)
      {
        bool isImported = !(AppStateManager.StateService.State.CreatedByBC);
        Draftsman.WysrodkujOrazSkalujMyCanvasa(CanvasTopView, CanvasTopViewBase, initialOffset: true, withInitial: isImported);

      }

    }

    /// <summary>
    /// Keeps the prompt popup beside the cursor on every window mouse move, whether it is open or
    /// not.
    /// </summary>
    private void OnWindowMouseMove(CanvasInputArgs args)
    {
      var win = args.GetArgs<MouseEventArgs>();
      var currentElement = args.Sender;
      Point mousePosition = win.GetPosition(MainAppGrid);
      UpdatePopUpPosition(mousePosition);
    }

    #endregion  

    /// <summary>
    /// Hover feedback: cross cursor normally, arrow over a grip. As a side effect pointNr is
    /// refreshed; the cursor is assigned only when it changes.
    /// </summary>
    private void CanDrawing_MouseMove_NotDown(object sender, MouseEventArgs e)
    {
      var newCursor = System.Windows.Input.Cursors.Cross;
      Point location = e.MouseDevice.GetPosition(CanvasTopView);
      if (MouseIsOverGrip(location, CurrentDrawnedElement, ref pointNr)) { newCursor = Cursors.Arrow; }
      if (CanvasTopView.Cursor != newCursor) { CanvasTopView.Cursor = newCursor; }
    }

    /// <summary>
    /// Ends a grip drag: handlers go back to hover mode, the line is redrawn, and the mode decides
    /// what is recalculated — ScalePixels, the current obstacle, or all obstacles after a route
    /// change.
    /// </summary>
    private void CanDrawing_MouseUp_MovingEndPoint(object sender, MouseEventArgs e)
    {
      CanvasTopView.MouseMove += CanDrawing_MouseMove_NotDown;
      CanvasTopView.MouseMove -= CanDrawing_MouseMove_MovingEndPoint;
      CanvasTopView.MouseUp -= CanDrawing_MouseUp_MovingEndPoint;
      RedrawPolyline(CurrentDrawnedElement);
      if (MapMode == TopViewMapMode.DefiningScale && PointPickingUpMode == MapPointPickingUpMode.None)
      {
        // --- update ScalePixels, which now depends on line CurrentDrawnedElement
        ScalePixels = (int)CDM.Dist(CurrentDrawnedElement.P2_bmp, CurrentDrawnedElement.P1_bmp);
      }

      if (MapMode == TopViewMapMode.AddingObstacleAxis) { CalculateCurrentObstacleRouteKm_and_Angle(CurrentObstacle); }
      if (MapMode == TopViewMapMode.AddingRouteLine) { CalculateNewRouteKmAndAngleForAllObstaclesAndPassDataToObstaclesVM(); }
    }
    /// <summary>
    /// Moves the grabbed end by mutating the stored point in place and keeps grip, highlight and
    /// bitmap copy in step. The line itself is redrawn only on mouse-up.
    /// </summary>
    private void CanDrawing_MouseMove_MovingEndPoint(object sender, MouseEventArgs e)
    {
      Point location = e.MouseDevice.GetPosition(CanvasTopView);
      CDMPunkt pktEndMovingLine = pointNr == 0 ? CurrentDrawnedElement.P1 : CurrentDrawnedElement.P2; // pointNr was calculated during "MouseOver Grip"

      // Example: cursor (310,205) with offsets -4 and 3 puts the point at (306,208) and the grip's
      // top-left at (301,203).
      pktEndMovingLine.X = location.X + OffsetX;
      pktEndMovingLine.Y = location.Y + OffsetY;

      Rectangle rectToMove = pointNr == 0 ? CurrentDrawnedElement.rectP1 : CurrentDrawnedElement.rectP2;

      Canvas.SetLeft(rectToMove, pktEndMovingLine.X - 5);
      Canvas.SetTop(rectToMove, pktEndMovingLine.Y - 5);

      if (MapMode == TopViewMapMode.AddingObstacleAxis)
      {
        if (!(tempRectHL_p1 == null || tempRectHL_p2 == null))
        {
          Rectangle rectToMoveHL = pointNr == 0 ? tempRectHL_p1 : tempRectHL_p2;
          Canvas.SetLeft(rectToMoveHL, pktEndMovingLine.X - 10);
          Canvas.SetTop(rectToMoveHL, pktEndMovingLine.Y - 10);
        }
      }

      var imageSource = LoadedImage as BitmapImage;
      if (pointNr == 0) { CurrentDrawnedElement.P1_bmp = (ConvertCanvasPointToBmpPoint(CurrentDrawnedElement.P1, imageSource, CanvasTopView)); }
      else { CurrentDrawnedElement.P2_bmp = (ConvertCanvasPointToBmpPoint(CurrentDrawnedElement.P2, imageSource, CanvasTopView)); }


      // Borders are removed and recomputed on each move but not drawn; they reappear when
      // RedrawPolyline runs on mouse-up.
      if (CurrentDrawnedElement.borderLines != null && MapMode == TopViewMapMode.AddingObstacleAxis)
      {
        foreach (TopViewMapDrawnBorders bline in CurrentDrawnedElement.borderLines.Values)
        {
          CanvasTopView.Children.Remove(bline.polyline);
          CanvasTopView.Children.Remove(bline.polylineOld);
        }

        CurrentDrawnedElement.borderLines.Clear();
        AddSubelement_drawnObstacleBorders(CurrentDrawnedElement, false);
      }
    }


    /// <summary>
    /// P1 is tested before P2, so overlapping grips resolve to P1. pointNr ends 0 or 1 on a hit and
    /// 2 on a miss.
    /// </summary>
    private bool MouseIsOverGrip(Point mouse_pt, TopViewMapDrawnElements elem, ref int pointNr)
    {
      if (elem == null || elem.rectP1 == null || elem.rectP2 == null) { return false; }

      List<Rectangle> rectangles = [elem.rectP1, elem.rectP2];

      pointNr = 0;
      foreach (Rectangle rect in rectangles)
      {

        double left = Canvas.GetLeft(rect) + 5; // the center of rectangle
        double top = Canvas.GetTop(rect) + 5;
        Point pt = new Point(left, top);
        if (FindDistanceToPoint(mouse_pt, pt) < BRec) // is in rectangle
        {
          return true;
        }
        pointNr += 1;
      }

      return false;
    }

    private int FindDistanceToPoint(Point mouse_pt, Point point)
    {
      // Distance truncated to int, e.g. offsets 3 and 4 give 5, offsets 6 and 7 give 9.
      return (int)Math.Sqrt(Math.Pow(mouse_pt.X - point.X, 2) + Math.Pow(mouse_pt.Y - point.Y, 2));
    }



    // Metody wywoływane przez ObstacleVM

    public new void NewObstacleAdded(IObstacle obstacle)
    {
      // Declared with new, so it hides a base member of the same name; a call through a base-typed
      // reference does not reach this body.
      if (DrawnedElements == null) { return; }
      // Obstacles are keyed by their Id text. Adding an Id already present throws. The element
      // is added first, so that the CurrentObstacle setter finds it.
      DrawnedElements.Add(obstacle.Id.ToString(), new TopViewMapDrawnElements(obstacle.Id, obstacle.Name, Options.brushLineObstacleAxis));
      // In axis mode this selects the new line and opens the first-point prompt.
      CurrentObstacle = obstacle;
    }

    public new void CurrentObstacleUpdated(IObstacle obstacle)
    {
      // CreatedByBC projects are redrawn from model data; otherwise only this obstacle's borders
      // are rebuilt, and nothing is redrawn when the data came from BridgeCadJSON.
      CurrentObstacle = obstacle;
      if (CurrentObstacle == null) { return; }
      string key = obstacle.Id.ToString();
      if (AppStateManager.StateService.State.CreatedByBC == false)
      {
        if (App.StartupContext.DataReadingMode != DataReading.BridgeCadJSON)
        {
          if (DrawnedElements != null && DrawnedElements.ContainsKey(key)) { RecreateOneObstacleBorderLines_whileScalePxOrMetersOrObstacleDataChanged(DrawnedElements[key]); }
        }
      }
      else { DrawPictureFromBC(true); }
    }

    public new void ObstacleRemoved(IObstacle obstacle)
    {
      // Selects the removed obstacle, takes its line, grips and borders off the canvas, clears and
      // drops its entry, then leaves every mode. CurrentObstacle still refers to the removed
      // obstacle afterwards.
      CurrentObstacle = obstacle;
      if (CurrentObstacle == null || DrawnedElements == null) { return; }
      string key = CurrentObstacle.Id.ToString();
      if (DrawnedElements.ContainsKey(key))
      {
        CurrentDrawnedElement = DrawnedElements[key];
        CanvasTopView.Children.Remove(CurrentDrawnedElement.polyline);
        CanvasTopView.Children.Remove(CurrentDrawnedElement.polylineOld);
        CanvasTopView.Children.Remove(CurrentDrawnedElement.rectP1);
        CanvasTopView.Children.Remove(CurrentDrawnedElement.rectP2);

        if (CurrentDrawnedElement.borderLines != null)
        {
          foreach (TopViewMapDrawnBorders bline in CurrentDrawnedElement.borderLines.Values)
          {
            CanvasTopView.Children.Remove(bline.polyline);
            CanvasTopView.Children.Remove(bline.polylineOld);
          }
        }


        CurrentDrawnedElement.ClearData();
        DrawnedElements.Remove(obstacle.Id.ToString());
        // Leaving the mode also clears the current line and the highlights.
        MapMode = TopViewMapMode.None;
      }
    }

    public new void CurrentObstacleOnListChanged(IObstacle obstacle)
    {
      // A null selection is ignored; for CreatedByBC projects the picture is redrawn without
      // re-centring so the new selection shows in yellow.
      if (obstacle == null) { return; }
      CurrentObstacle = obstacle;
      if (AppStateManager.StateService.State.CreatedByBC)
      {
        DrawPictureFromBC(false);
      }

    }

    public new void InitialRouteKmChanged(double currentKM)
    {
      // Goes through the setter, which recalculates and re-sends all obstacle kilometres.
      InitialRouteKm = currentKM;
    }

    public new void InitialData_UNwidth_angle_Changed(InitialDataChangedEventArgs args)
    {
      // In map mode only the route band is redrawn; for CreatedByBC projects the whole picture is
      // redrawn and centred.
      UNwidth = args.TotalWidth;
      UNangleDeg = args.Angle;
      if (AppStateManager.StateService.State.CreatedByBC == false)
      {
        if (DrawnedElements == null || !DrawnedElements.ContainsKey(routeName)) return;
        DrawSinglePolygonOfBridgeTopViewWhileRouteLineDefining(DrawnedElements[routeName]);
      }
      else { DrawPictureFromBC(true); }
    }

    public void OnObstacleKmAngleChanged(ObstacleKmAngleChangedEventArgs args)
    {
      // Raising with no subscribers does nothing because of the null-conditional call.
      ObstacleRouteKmAngleChanged?.Invoke(this, args);
    }

    public void OnAnyObstaclesDataChanged()
    {
      AnyObstaclesDataChanged?.Invoke(this, EventArgs.Empty);
    }



    // ContCalc  procedury używane z poziomu ObstaclesViewModel



    private void CalculateCurrentObstacleRouteKm_and_Angle(IObstacle obs)
    {
      // Writes the kilometre and angle straight onto the obstacle and raises only
      // AnyObstaclesDataChanged. A zero scale or missing crossPoint sets both values to 0.
      if (obs == null || DrawnedElements == null) { return; }

      // Is there ScalePixels?
      if (ScalePixels == 0)
      {
        obs.RouteKm = 0;
        obs.ObstacleAngle = 0;
        return;
      }

      string key = obs.Id.ToString();
      if (DrawnedElements.ContainsKey(key))
      {
        CurrentDrawnedElement = DrawnedElements[key];
        // The route entry is read with the indexer, so a route line must exist under routeName
        // when an obstacle axis is recalculated.
        TopViewMapDrawnElements route = DrawnedElements[routeName];


        if (route.P1_bmp == null || route.P2_bmp == null || CurrentDrawnedElement.P1_bmp == null || CurrentDrawnedElement.P2_bmp == null) { return; }
        // Uses the bitmap-pixel copies, so results do not depend on zoom or canvas size.
        CDMPunkt crossPoint = CDM.PunktPrzecieciaDwochProstych(route.P1_bmp, route.P2_bmp, CurrentDrawnedElement.P1_bmp, CurrentDrawnedElement.P2_bmp, 3);

        if (crossPoint == null)
        {
          obs.RouteKm = 0;
          obs.ObstacleAngle = 0;
          return;
        }


        double dist = CDM.Dist(crossPoint, route.P1_bmp);
        // Example: InitialRouteKm 1000, distance 400 px, ScaleMeters 50 and ScalePixels 200 give
        // 1000 + 400 × 50 / 200 = 1100.
        obs.RouteKm = InitialRouteKm + ((dist) * ScaleMeters / ScalePixels);
        obs.ObstacleAngle = CalculateObstacleAngle(route, CurrentDrawnedElement);
        OnAnyObstaclesDataChanged();
      }
    }

    /// <summary>
    /// Each line's ends are ordered by canvas Y, so the direction in which a line was drawn does
    /// not change the result. Both lines need P1 and P2 set.
    /// </summary>
    private double CalculateObstacleAngle(TopViewMapDrawnElements route, TopViewMapDrawnElements obstacle)
    {
      if (route == null || obstacle == null) { return 0; }// Return 0 if parameters are null

      CDMPunkt routeLower = null;
      CDMPunkt routeUpper = null;
      CDMPunkt obstacleLower = null;
      CDMPunkt obstacleUpper = null;

      if (route.P1.Y < route.P2.Y)
      {
        routeUpper = route.P1; routeLower = route.P2;
      }
      else
      {
        routeUpper = route.P2; routeLower = route.P1;
      }

      if (obstacle.P1.Y < obstacle.P2.Y)
      {
        obstacleUpper = obstacle.P1; obstacleLower = obstacle.P2;
      }
      else
      {
        obstacleUpper = obstacle.P2; obstacleLower = obstacle.P1;
      }

      var routeAngle = CDM.angle(routeUpper, routeLower);
      var obstacleAngle = CDM.angle(obstacleUpper, obstacleLower);
      var angle = CDM.Rad_Deg(routeAngle - obstacleAngle);
      // A negative result is moved up by 180, e.g. -30 becomes 150; the value is then rounded to
      // one decimal.
      if (angle < 0)
      {
        angle += 180;
      }
      return Math.Round(angle, 1);
    }

    /// <summary>
    /// Recomputes every obstacle line against the route and sends the results through
    /// ObstacleRouteKmAngleChanged, skipping lines with a missing bitmap point or no crossPoint.
    /// </summary>
    private void CalculateNewRouteKmAndAngleForAllObstaclesAndPassDataToObstaclesVM()
    {
      if (DrawnedElements == null) { return; }
      if (!DrawnedElements.ContainsKey(routeName)) { return; }

      TopViewMapDrawnElements route = DrawnedElements[routeName];

      foreach (var element in DrawnedElements.Where(a => a.Key != scaleName && a.Key != routeName))
      {
        // Keys other than scaleName and routeName must be Guid text; Guid.Parse throws
        // FormatException on anything else.
        Guid newGuid = Guid.Parse(element.Key);
        if (route.P1_bmp != null && route.P2_bmp != null && element.Value.P1_bmp != null && element.Value.P2_bmp != null)
        {
          CDMPunkt crossPoint = CDM.PunktPrzecieciaDwochProstych(route.P1_bmp, route.P2_bmp,
                                                                 element.Value.P1_bmp, element.Value.P2_bmp, 3);
          if (crossPoint != null)
          {
            double dist = CDM.Dist(crossPoint, route.P1_bmp);
            // A zero ScalePixels sends kilometre 0, while the angle is still computed from the
            // canvas points.
            double newRouteKm = ScalePixels == 0 ? 0 : InitialRouteKm + (dist) * ScaleMeters / ScalePixels;

            double newAngle = CalculateObstacleAngle(route, element.Value);
            OnObstacleKmAngleChanged(new ObstacleKmAngleChangedEventArgs(newGuid, newRouteKm, newAngle));
            OnAnyObstaclesDataChanged();
          }
        }
      }
    }


    /// <summary>
    /// Builds the CreatedByBC picture at the canvas's current size, truncated to whole units, and
    /// draws it with the shared DraftDesigner; centring is optional.
    /// </summary>
    public void DrawPictureFromBC(bool center)
    {
      if (CanvasTopViewBase == null) { return; }

      // get canvas size
      var canvasHeight = (int)CanvasTopView.ActualHeight;
      var canvasWidth = (int)CanvasTopView.ActualWidth;


      // get scale
      Skala scale = Options.DrawingInTopViewMapBCScale;

      // get units
      Jednostki units = Jednostki.metry;

      // calculate coordinates to fit the drawing to draftsman paper
      double coordX = 0.5;
      double coordY = 0.5;

      // get elements to draw
      double offsetX = 0;
      // offsetX comes back as Route_km1 but is not used further here.
      ElementyDoNarysowania elementyDoNarysowania = GiveRouteAndObstaclesAxisToDraw(canvasHeight, canvasWidth, coordX, coordY, scale, units, ref offsetX);

      if (draftDesigner == null) { draftDesigner = new DraftDesigner(); }

      draftDesigner.DrawOnCanvas(CanvasTopView, elementyDoNarysowania, null);
      if (center) { Draftsman.WysrodkujOrazSkalujMyCanvasa(CanvasTopView, CanvasTopViewBase, initialOffset: true, withInitial: false); }
    }

    /// <summary>
    /// Re-centres without the initial option, as DrawPictureFromBC does.
    /// </summary>
    public void CenterMyCanvas()
    {
      Draftsman.WysrodkujOrazSkalujMyCanvasa(CanvasTopView, CanvasTopViewBase, initialOffset: true, withInitial: false);
    }



    /// <summary>
    /// To drawing from bc file
    /// </summary>

    public ElementyDoNarysowania GiveRouteAndObstaclesAxisToDraw(int canvasH, int canvasW,
double coordX, double coordY, Skala scale, Jednostki units, ref double offsetX)
    {
      // The route is shifted so its start sits at x = 0: Route_km1 120 and Route_km2 180 give an
      // axis from 0 to 60. Obstacles use the same offset.
      ElementyDoNarysowania elementyDoNarysowania = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);

      offsetX = Model.Route_km1;


      // Axis of the Route
      CDMPunkt pointA1 = new CDMPunkt(0, 0);
      CDMPunkt pointA2 = new CDMPunkt(Model.Route_km2 - offsetX, 0);
      elementyDoNarysowania.DodajLinie(pointA1, pointA2, Options.brushLineRoute, 2, 1.0, 1);
      // Route start at kilometer
      elementyDoNarysowania.DodajLinie(pointA1.PolarG(5, false), pointA1.PolarG(0.5 * UNwidth + 7, false),
        Options.brushLineRoute, 0.7, 1.0, 2);
      // End labels show the kilometre with one decimal, e.g. 120.0.
      elementyDoNarysowania.DodajTekst(pointA1.PolarG(0.5 * UNwidth + 8, false).PolarP(0.5, false), Options.brushLineRoute,
      Brushes.Transparent, Brushes.Transparent, 1, 10, String.Format("{0:F1}", Model.Route_km1),
      50, 16, Align.L, 0, HorizontalAlignment.Left, VerticalAlignment.Center, 2);
      // Route end at kilometer
      elementyDoNarysowania.DodajLinie(pointA2.PolarG(5, false), pointA2.PolarG(0.5 * UNwidth + 7, false),
        Options.brushLineRoute, 0.7, 1.0, 2);
      elementyDoNarysowania.DodajTekst(pointA2.PolarG(0.5 * UNwidth + 8, false).PolarP(0.5, false), Options.brushLineRoute,
      Brushes.Transparent, Brushes.Transparent, 1, 10, String.Format("{0:F1}", Model.Route_km2),
      50, 16, Align.L, 0, HorizontalAlignment.Left, VerticalAlignment.Center, 2);

      // List of obstacles...
      DrawObstaclesFromBC(elementyDoNarysowania, offsetX);


      double halfTotalWidth = 0.5 * UNwidth;
      // Same skew rule as on the map but in model units: UNwidth 12 at 90° gives corners at ±6
      // with no skew.
      double D_x = Math.Round(UNangleDeg, 2) == 90 ? 0 : (0.5 * UNwidth) / Math.Tan((UNangleDeg * Math.PI / 180));

      CDMPunkt Point1 = new CDMPunkt(pointA1.X + D_x, -halfTotalWidth);
      CDMPunkt Point2 = new CDMPunkt(pointA1.X - D_x, halfTotalWidth);
      CDMPunkt Point3 = new CDMPunkt(pointA2.X + D_x, -halfTotalWidth);
      CDMPunkt Point4 = new CDMPunkt(pointA2.X - D_x, halfTotalWidth);



      // Points are listed as Point1, Point3, Point4, Point2 so the polygon goes round the outline
      // rather than crossing itself.
      var route4Pts = new CDMKolekcjaPunktow
      {
        listaPkt = new List<CDMPunkt>() { Point1, Point3, Point4, Point2 }
      };

      elementyDoNarysowania.DodajPoligon(route4Pts, Options.brushUNtopViewPolygon, Brushes.Black, 1, 0.5, 2);

      return elementyDoNarysowania;

    }

    // 2. ObstaclesAxes
    private void DrawObstaclesFromBC(ElementyDoNarysowania elem, double offsetX)
    {
      // Each obstacle axis is drawn across the band at x = RouteKm − offsetX, with half length w =
      // half UNwidth + 5.
      if (Model.ObstaclesListFromBC != null)
      {
        var w = 0.5 * UNwidth + 5;

        foreach (IObstacle obstacle in Model.ObstaclesListFromBC)
        {
          // Example: RouteKm 150, offset 120, UNwidth 12 and angle 45° give x 30, w 11, d_x 11, so
          // the axis runs from (41,-11) to (19,11).
          double d_x = Math.Round(obstacle.ObstacleAngle, 2) == 90 ? 0 : (w / Math.Tan((obstacle.ObstacleAngle * Math.PI / 180)));
          var x = (obstacle.RouteKm - offsetX);

          var P_1 = new CDMPunkt(x + d_x, -w);
          var P_2 = new CDMPunkt(x - d_x, w);
          elem.DodajLinieOsiowa(P_1, P_2, Options.brushLineObstacleAxis, 2, 2.5, 1, 1, 1, 3);

          // The selected obstacle gets an extra wide yellow line under its axis.
          if (CurrentObstacle != null && CurrentObstacle.Id == obstacle.Id)
          {
            elem.DodajLinie(P_1, P_2, Brushes.Yellow, 10, 0.5, 5);
          }


          // Border offsets use the results' axis distances directly, with no pixel conversion,
          // because this drawing is in model units.
          List<CDMPunkt> lewaRigra = CDM.OffsetLine(P_1, P_2, obstacle.Results.LeftAxisDistans, OffsetSide.L);
          elem.DodajLinie(lewaRigra[0], lewaRigra[1], Options.brushObstaclesBorders, 1.5, 1, 3);
          List<CDMPunkt> prawaRigra = CDM.OffsetLine(P_1, P_2, obstacle.Results.RightAxisDistans, OffsetSide.P);
          elem.DodajLinie(prawaRigra[0], prawaRigra[1], Options.brushObstaclesBorders, 1.5, 1, 3);
          // The dimension between the two border start points is labelled with TotalWidth to two
          // decimals.
          elem.DodajWymiarNormalny(lewaRigra[0], prawaRigra[0], 8, Brushes.Black, "",
          String.Format("{0:F2}", obstacle.Results.TotalWidth), false, 1, 1, 8, 40, 14);



          elem.DodajTekst1(P_1.PolarG(5.5, false), Options.brushLineObstacleAxis, Brushes.Transparent,
          Brushes.Transparent, 1, 8, obstacle.Name, 150, 14, Align.L, 0, HorizontalAlignment.Center,
          VerticalAlignment.Center, 2);

          elem.DodajTekst1(P_1.PolarG(3.0, false), Options.brushLineObstacleAxis, Brushes.Transparent,
          Brushes.Transparent, 1, 8, String.Format("{0:F1}", obstacle.RouteKm), 50, 14, Align.L, 0, HorizontalAlignment.Center,
          VerticalAlignment.Center, 2);
        }
      }
    }



    // ---------   TO DRAWING ON TOP VIEW 2D WHILE LOADING WHEN THERE ARE NO POINTS
    public void RebuildVisualsIfLoadingDataCreatedWithoutBC()
    {
      // Removes existing visuals, reloads the bitmap from LoadedImagePath when that file exists,
      // then redraws every stored line from its points.
      if (DrawnedElements == null) { return; }
      ClearAllDataIfNeeded();
      if (LoadedImagePath != null && System.IO.File.Exists(LoadedImagePath))
      {
        // A read failure throws GeneratorException here; this method does not catch it.
        var bitmap = LoadBitmapImage(LoadedImagePath);
        Guard.NotNull(bitmap,
                  ErrorCodes.InvalidImage,
                  "Nie udało się wczytać obrazu mapy.");

        LoadedImage = bitmap;

        CenterImage();

        Draftsman.WysrodkujOrazSkalujMyCanvasa(
            CanvasTopView,
            CanvasTopViewBase,
            initialOffset: true,
            withInitial: true);
      }
      // Every element is redrawn with its colour picked by name, since brushes are chosen here
      // rather than kept from earlier. A line not yet drawn has no points, and gets no polyline
      // and no grips.
      foreach (TopViewMapDrawnElements elem in DrawnedElements.Values)
      {
        SolidColorBrush drawingElementColor = GivePolylineColor(elem.Name);
        elem.lineBrush = drawingElementColor;
        RedrawPolyline(elem);
        if (elem.P1 == null || elem.P2 == null) { continue; }
        AddSingleGripRectangleAtTheEndOfPolyline(elem.P1, elem, true);
        AddSingleGripRectangleAtTheEndOfPolyline(elem.P2, elem, false);
      }

    }

    /// <summary>
    /// Route and scale are matched by name; any other name gets the obstacle axis brush.
    /// </summary>
    private SolidColorBrush GivePolylineColor(string keyName)
    {
      if (keyName == routeName) { return Options.brushLineRoute; }
      if (keyName == scaleName) { return Options.brushLineScale; }
      return Options.brushLineObstacleAxis;
    }

    /// <summary>
    /// Removes visuals only; points, bitmap copies and border dictionaries stay, so they can be
    /// redrawn. Bridge band and highlight rectangles are not handled here.
    /// </summary>
    private void ClearAllDataIfNeeded()
    {
      foreach (TopViewMapDrawnElements elem in DrawnedElements.Values)
      {
        if (elem.polyline != null)
        {
          CanvasTopView.Children.Remove(elem.polyline);
          CanvasTopView.Children.Remove(elem.polylineOld);
        }

        if (elem.rectP1 != null)
        {
          CanvasTopView.Children.Remove(elem.rectP1);
        }

        if (elem.rectP2 != null)
        {
          CanvasTopView.Children.Remove(elem.rectP2);
        }

        if (elem.borderLines != null)
        {
          foreach (TopViewMapDrawnBorders bline in elem.borderLines.Values)
          {
            if (bline.polyline != null)
            {
              CanvasTopView.Children.Remove(bline.polyline);
              CanvasTopView.Children.Remove(bline.polylineOld);
            }
          }
        }
      }
    }
  }
}
