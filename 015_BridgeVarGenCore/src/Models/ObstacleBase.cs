using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LC_CDM;
using LC_Szkicowniki;
using LC_DWGJson.Document;
using System.Text.Json.Serialization;
using System.Windows;

namespace BridgeVarGen.Core.Models;
/// <summary>
/// Abstrakcyjna klasa bazowa dla obiektów pojawiających się w prześwitach pionowych i poziomych mostu (drogi, linie kolejowe, rzeki, jary) 
/// </summary>
public abstract class ObstacleBase : IObstacle, ICopyable<ObstacleBase>, INotifyPropertyChanged
{
    private System.Guid _id;
    /// <summary>
    /// Uniquel id
    /// </summary>
    public System.Guid Id { get => _id; set=>_id=value; }
    /// <summary>
    /// Numbering runs from left to right.
    /// </summary>
    private int _nr;
    /// <summary>
    /// number of obstacle (obowiązuje numeracja od lewej do prawej)
    /// </summary>
    public int Nr { get => _nr; set { _nr = value; NotifyChange(); } }

    private string _name = string.Empty;
    /// <summary>
    /// OPIS aktualnie considered Obstacle
    /// </summary>
    public string Name { get => _name; set { _name = value; NotifyChange(); } }

    private ObstacleType _obstacleType;
    /// <summary>
    /// Typ aktualnie considered Obstacle. Domyślnie Undefined=0
    /// </summary>
    public ObstacleType ObstacleType
    {
        get => _obstacleType;
        set
        {
            _obstacleType = value;
            NotifyChange();
            // Kept in step with the type on every assignment; an unmapped type gives an empty
            // name.
            ObstacleTypeName = GiveObstacleTypeName();
        }
    }
    private string _obstacleTypeName = "";
    /// <summary>
    /// Same jako ObstacleType, tyle że przedstawiona w formie string. Używane przy zapisie/odczycie z pliku JSON, zachowywany typ przeszkody, by ewentualnie można było stworzyć listę lewych lub prawych przeszkód w oparciu o wartośc .isLeft
    /// </summary>
    public string ObstacleTypeName { get => _obstacleTypeName; set { _obstacleTypeName = value; NotifyChange(); } }

    /// <summary>
    /// Vertical distance in metres.
    /// </summary>
    private double _distanceGaugeSuperstructure;
    /// <summary>
    /// DW2S - odległość pionowa od cięciwy łączącej poziom torów kolejowych by porównywac z POWW (podniesieniem ponad główki szyn) - m
    /// </summary>
    public double DistanceGaugeSuperstructure { get => _distanceGaugeSuperstructure; set { _distanceGaugeSuperstructure = value; NotifyChange(); } }

    /// <summary>
    /// Angle in degrees.
    /// </summary>
    private double _obstacleAngle;
    /// <summary>
    /// SKOS obiektu - dla skosu płyniemy do gory pod nim kąt sumujemy do 90 stopni i wtedy significant jest cos 90. a nie 0. na wynik - deg
    /// </summary>
    public double ObstacleAngle
    {
        get => _obstacleAngle;
        set
        {
            _obstacleAngle = value;
            NotifyChange();
        }
    }

    private double _routeKm;
    /// <summary>
    /// Kilometer na drodze dla PKP i dróg - string. Uzywać jako etykiete dla przeszkod w prześwicie poziomym tak jak nr.
    /// </summary>
    public double RouteKm { get => _routeKm; set { _routeKm = value; NotifyChange(); } }

    private double _absoluteAltitude;
    /// <summary>
    /// 'floor' under road bank, under river or canyon (It' the same in canyon).
    /// </summary>
    public double AbsoluteAltitude { get => _absoluteAltitude; set { _absoluteAltitude = value; NotifyChange(); } }

    /// <summary>
    /// OUTPUT/INPUT param - used for transferring from dll to ’Core VM. List of points defining this obstacle, input to this method generated on running method of LinesAndPoints_H.GetObstaclePointsOnCheckedSide()
    /// </summary>
    public List<CDMPunkt> BottomObstaclePoints { get; set; }

    /// <summary>
    /// Never null when newly built, but a file without results can still leave it null after
    /// loading.
    /// </summary>
    public ObstacleResults Results { get; set; } = new ObstacleResults();
    /// <summary>
    /// Points at oponite side to this with top of obstacle, input to this method generated on running method of LinesAndPoints_H.GetObstaclePointsFromOponiteSide()
    /// </summary>
    public List<CDMPunkt> TopObstaclePoints { get; set; }
    #region not serializable params
    /// <summary>
    /// Values that should not be serializable
    /// </summary>
    [JsonIgnore]
    public bool definingObstacleDrawingMode { get; set; }
    [JsonIgnore]
    public double drawingLinesScale { get; set; }
    #endregion not serializable params

    /// <summary>
    /// The empty delegate means PropertyChanged is never null, so the null check below always
    /// passes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged = delegate { };

    protected void NotifyChange([System.Runtime.CompilerServices.CallerMemberName] string propertyChange = "")
    {
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyChange));
    }

    /// <summary>
    /// Builds the drawable elements for this obstacle at the given canvas size, relative placement,
    /// scale and units; imposedScaleFactor and the offsets default to 0.
    /// </summary>
    public abstract ElementyDoNarysowania GiveElementsToDraw(int canvasH,
                                                       int canvasW,
                                                       double coordX,
                                                       double coordY,
                                                       Skala scale,
                                                       Jednostki units,
                                                       bool definingObstacle,
                                                       CadDocument CAD,
                                                       double imposedScaleFactor = 0,
                                                       double offsetX = 0,
                                                       double offsetY = 0);
    public abstract void CalculateResults();
    public abstract void FillListOfBottomPointsForSupportsHeightLocalization(double offsetX,
                                                                double offsetY);

    /// <summary>
    /// Method to generate descriptive obstacle type name
    /// </summary>
    /// <returns></returns>
    private string GiveObstacleTypeName()
    {
        switch (ObstacleType)
        {
            case ObstacleType.Road:
                return "Droga";
            case ObstacleType.Railway:
                return "Linia kolejowa";
            case ObstacleType.River:
                return "Rzeka";
            case ObstacleType.Canyon:
                return "Jar";
            default:
                return "";
        }
    }

    /// <summary>
    /// Copies into an existing target so its subscribers keep working. The point lists are shared
    /// by reference, not duplicated. Id is not copied, so the target keeps its own Id.
    /// </summary>
    public void CopyToOriginal(ObstacleBase target)
    {
        if (target == null)
            return;

        target.Nr = Nr;
        target.Name = Name;
        target.ObstacleType = ObstacleType;
        // Assigned after ObstacleType because setting the type overwrites the name; a stored name
        // therefore wins.
        target.ObstacleTypeName = ObstacleTypeName;
        target.DistanceGaugeSuperstructure = DistanceGaugeSuperstructure;
        target.ObstacleAngle = ObstacleAngle;
        target.RouteKm = RouteKm;
        target.AbsoluteAltitude = AbsoluteAltitude;
        target.BottomObstaclePoints = BottomObstaclePoints;
        target.TopObstaclePoints = TopObstaclePoints;
        if (Results != null)
        {
            // Results are copied field by field into the target's own object, creating one only if
            // the target has none.
            target.Results ??= new ObstacleResults();
            Results.CopyToOriginal(target.Results);
        }
    }
}
/// <summary>
/// Results of calculations performed for a single obstacle
/// </summary>
public class ObstacleResults : INotifyPropertyChanged, ICopyable<ObstacleResults>
{
    private double _leftAxisDistans;
    private double _rightAxisDistans;
    private double _totalWidth;
    private double _maxHeightAboveAbsoluteAlt;
    private double _roadDividingStripWidth_Left;
    private double _roadDividingStripWidth_Right;
    protected void NotifyChange([System.Runtime.CompilerServices.CallerMemberName] string propertyChange = "")
    {
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyChange));
    }

    /// <summary>
    /// from one bottom corner of obstacle to bridge center line
    /// </summary>
    public double LeftAxisDistans { get => _leftAxisDistans; set { _leftAxisDistans = value; NotifyChange(); } }
    /// <summary>
    /// from secound bottom corner of obstacle to bridge center line
    /// </summary>
    public double RightAxisDistans { get => _rightAxisDistans; set { _rightAxisDistans = value; NotifyChange(); } }
    /// <summary>
    /// total space between bottom corner points of obstacle
    /// </summary>
    public double TotalWidth { get => _totalWidth; set { _totalWidth = value; NotifyChange(); } }
    /// <summary>
    /// max height above absolute altitude that have to be save - from calculations of bottom points of obstacles
    /// </summary>
    public double MaxHeightAboveAbsoluteAlt { get => _maxHeightAboveAbsoluteAlt; set { _maxHeightAboveAbsoluteAlt = value; NotifyChange(); } }
    public double RoadDividingStripWidth_Left { get => _roadDividingStripWidth_Left; set { _roadDividingStripWidth_Left = value; NotifyChange(); } }
    public double RoadDividingStripWidth_Right { get => _roadDividingStripWidth_Right; set { _roadDividingStripWidth_Right = value; NotifyChange(); } }

    public event PropertyChangedEventHandler PropertyChanged=delegate { };

    public void CopyToOriginal(ObstacleResults target)
    {
        if (target == null)
            return;

        target.LeftAxisDistans = LeftAxisDistans;
        target.RightAxisDistans = RightAxisDistans;
        target.TotalWidth = TotalWidth;
        target.MaxHeightAboveAbsoluteAlt = MaxHeightAboveAbsoluteAlt;
        target.RoadDividingStripWidth_Left = RoadDividingStripWidth_Left;
        target.RoadDividingStripWidth_Right = RoadDividingStripWidth_Right;
    }
}
