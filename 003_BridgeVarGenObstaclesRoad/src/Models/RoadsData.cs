/*
 * Holds the road-obstacle settings: the set of road types loaded from a CSV table, the selected
 * type's data, the cross-section shape, three cross slopes and the edge offsets. Construction
 * loads the table through RoadsDataLoader, splits off one entry as UnusualRoadData, and sets
 * default slopes of 2.5 and sPBL/sPBP of 8.0. CopyToOriginal writes one instance's state into
 * another and gives the target its own SingleRoadData objects. Only dSK_text and
 * dSK_text_isVisible raise PropertyChanged, through the NotifyChange helper in RoadsBase.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BridgeVarGen.Core;
using BridgeVarGen.Core.Models;

namespace BridgeVarGen.Obstacles.Road.Models;

public class RoadsBase : INotifyPropertyChanged
{
    /// <summary>
    /// CallerMemberName fills propertyChange with the calling member's name, so a setter can call
    /// NotifyChange() with no argument and raise the event for its own property.
    /// </summary>
    protected void NotifyChange([System.Runtime.CompilerServices.CallerMemberName] string propertyChange = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyChange));
    }
    public event PropertyChangedEventHandler? PropertyChanged = delegate { };
 }

public class RoadsData : RoadsBase, BridgeVarGen.Core.Models.ICopyable<RoadsData>
{
    public SingleRoadData? CurrentRoadData { get; set; }
    public Dictionary<string, SingleRoadData>? RoadsDictionary { get; set;}
    public SingleRoadData? UnusualRoadData { get; set; }
    public bool RoadIsConsidered { get; set; }
    public double RoadProfileLineDx_L { get; set; }
    public double RoadProfileLineDx_R { get; set; }
    public double RoadCrownDx { get; set; }
    RoadType _roadTypeee;
    /// <summary>
    /// Setting it also pushes the value into CurrentRoadData.ChosenRoadTypeInVM when a road is
    /// selected; with CurrentRoadData null only the field changes, and nothing is pushed when a
    /// road is selected later.
    /// </summary>
    public RoadType RoadTypeee 
    {
        get => _roadTypeee;
        set
            {
                _roadTypeee = value;
                if (CurrentRoadData != null)
                    CurrentRoadData.ChosenRoadTypeInVM = _roadTypeee;
            }
    } 
    public RoadCrossSectionShape RoadCSShape { get; set; }
    public double RoadInclination_L_L { get; set; }
    public double RoadInclination_L_R { get; set; }
    public double RoadInclination_R { get; set; }
    public double sPBL { get; set; }
    public double sPBP { get; set; }

    string? _dsk_text;
    bool _dsk_text_isVisible;

    /// <summary>
    /// Setting the text raises PropertyChanged for dSK_text, then derives dSK_text_isVisible (null
    /// or "" gives false, any other string true), which raises a second notification.
    /// </summary>
    public string? dSK_text
    {
        get => _dsk_text;
        set
        {
            _dsk_text = value;
            NotifyChange();
            // aktualizujemy dodatkową właściwość odpowiedzialną za widoczność linii z tekstem z zaleceniem:
            dSK_text_isVisible = !string.IsNullOrEmpty(_dsk_text);
        }
    }

    public bool dSK_text_isVisible
    {
        get => _dsk_text_isVisible;
        set
        {
            _dsk_text_isVisible = value;
            NotifyChange();
        }
    }

    /// <summary>
    /// Loads the road table and leaves no road selected; RoadTypeee and RoadCSShape stay at their
    /// enum defaults, and RoadCrownDx and both profile offsets stay at 0.
    /// </summary>
    public RoadsData()
    {
        RoadIsConsidered = true;
        LoadRoadDataFromCSV();
        CurrentRoadData = null;
        RoadInclination_L_L = 2.5;
        RoadInclination_L_R = 2.5;
        RoadInclination_R = 2.5;
        sPBL = 8.0;
        sPBP = 8.0;
    }

    // chcemy tworzyć oryginalny egzemplarz klasy w trybie offline, a do tego ma to być 
    // lekkie przesłonięcie: tak dla przykładu poniżej rozwiązania z "parameterized constructor very basic":
    public RoadsData(bool skipLoadingCSV)
    {
        // Builds only an empty dictionary without reading the CSV; every other member keeps its
        // type default, so RoadIsConsidered is false and the slopes are 0 here.
        RoadsDictionary = new Dictionary<string, SingleRoadData>();
    }

    public RoadsData(int roadTypeID)
    {
        RoadIsConsidered = true;
        LoadRoadDataFromCSV();
        // roadTypeID is a zero-based position in the dictionary's value sequence, not a KOD key;
        // an ID at or beyond the count throws ArgumentOutOfRangeException.
        CurrentRoadData = RoadsDictionary?.Values.ToList()[roadTypeID];
        RoadTypeee = CurrentRoadData.GiveRoadType();
        RoadCSShape = CurrentRoadData.GiveStandardRoadCS(RoadTypeee);
        // The crown offset is 2.5 only when the type is dualCarriageway and the shape is crowned;
        // any other combination gives 0.
        RoadCrownDx = (RoadTypeee == RoadType.dualCarriageway && RoadCSShape == RoadCrossSectionShape.crowned) ? 2.5 : 0;
        RoadInclination_L_L = 2.5;
        RoadInclination_L_R = 2.5;
        RoadInclination_R = 2.5;
        sPBL = 8.0;
        sPBP = 8.0;
    }

    // metoda pomocnicza do zwracania nowego obiketu klasy RoadsData:
    public static RoadsData CreateTestData(int roadTypeID)
    {
        RoadsData result = new RoadsData(roadTypeID);

        return result;
    }

    /// <summary>
    /// Replaces RoadsDictionary with a freshly loaded one; when the load yields entries, the value
    /// returned by Last() becomes UnusualRoadData and is removed by its KOD, so positional lookups
    /// never reach it. On a null or empty load, UnusualRoadData keeps its previous value.
    /// </summary>
    private void LoadRoadDataFromCSV()
    {
        RoadsDictionary = RoadsDataLoader.LoadData();
        if (RoadsDictionary != null && RoadsDictionary.Count > 0)
        {
            UnusualRoadData = RoadsDictionary.Values.Last();
            RoadsDictionary.Remove(UnusualRoadData.KOD);
        }
    }
    /// <summary>
    /// Reloads the table and resets only the three cross slopes to 2.5; CurrentRoadData, sPBL,
    /// sPBP, the type and the shape are left as they are.
    /// </summary>
    public void RestoreRoadData()
    {
        LoadRoadDataFromCSV();

        RoadInclination_L_L = 2.5;
        RoadInclination_L_R = 2.5;
        RoadInclination_R = 2.5;
    }

    /// <summary>
    /// A null target returns without change; otherwise scalar settings are assigned and each
    /// sub-object is copied by value into an object the target owns.
    /// </summary>
    public void CopyToOriginal(RoadsData target)
    {
        if (target == null) return;

        target.RoadIsConsidered = RoadIsConsidered;
        target.RoadProfileLineDx_L = RoadProfileLineDx_L;
        target.RoadProfileLineDx_R = RoadProfileLineDx_R;
        target.RoadCrownDx = RoadCrownDx;
        target.RoadCSShape = RoadCSShape;
        // Goes through the setter, so the target's existing CurrentRoadData receives
        // ChosenRoadTypeInVM before the deep copy of CurrentRoadData below runs.
        target.RoadTypeee = RoadTypeee;
        target.RoadInclination_L_L = RoadInclination_L_L;
        target.RoadInclination_L_R = RoadInclination_L_R;
        target.RoadInclination_R = RoadInclination_R;
        target.sPBL = sPBL;
        target.sPBP = sPBP;

        // Głębokie kopiowanie podobiektów
        if (CurrentRoadData != null)
        {
            // Reuses the target's existing object when there is one, so anything holding a
            // reference to target.CurrentRoadData sees the copied values.
            if (target.CurrentRoadData == null) target.CurrentRoadData = new SingleRoadData();
            CurrentRoadData?.CopyToOriginal(target.CurrentRoadData);
        }
        else target.CurrentRoadData = null;

        if (UnusualRoadData != null)
        {
            if (target.UnusualRoadData == null) target.UnusualRoadData = new SingleRoadData();
            UnusualRoadData?.CopyToOriginal(target.UnusualRoadData);
        }
        else target.UnusualRoadData = null;

        // Kopiowanie słownika RoadsDictionary
        if (RoadsDictionary != null)
        {
            // A new dictionary with a new SingleRoadData per entry, so later edits to one
            // instance's entries do not reach the other.
            target.RoadsDictionary = RoadsDictionary.ToDictionary(
                kv => kv.Key,
                kv =>
                {
                    var newData = new SingleRoadData();
                    kv.Value.CopyToOriginal(newData);
                    return newData;
                });
        }
        else target.RoadsDictionary = null;
    }

    /// <summary>
    /// Rounds the slope to one decimal, drops the sign, then bands it: below 3.0 gives 0.0, below
    /// 4.0 gives 0.05, below 5.0 gives 0.1, below 6.5 gives 0.15, otherwise 0.2. Example: -3.96
    /// rounds to -4.0, absolute 4.0, result 0.1; the default 2.5 gives 0.0.
    /// </summary>
    private double Give_dSK(double roadInclination)
    {
        double roadInclinationABS = Math.Abs(Math.Round(roadInclination, 1));

        if (roadInclinationABS < 3.0) return 0.0;
        else if (roadInclinationABS < 4.0) return 0.05;
        else if (roadInclinationABS < 5.0) return 0.1;
        else if (roadInclinationABS < 6.5) return 0.15;
        else return 0.2;
    }

    #pragma warning disable CS8602
    /// <summary>
    /// Returns a fixed Polish recommendation to widen the road clearance on the side of the lower
    /// edge because of increased cross slope.
    /// </summary>
    private string Give_dSK_text(double roadInclinationLL, double roadInclinationLR, double roadInclinationR)
    {
        double roadInclinationLL_ABS = Math.Abs(Math.Round(roadInclinationLL, 1));
        double roadInclinationLR_ABS = Math.Abs(Math.Round(roadInclinationLR, 1));
        double roadInclinationR_ABS = Math.Abs(Math.Round(roadInclinationR, 1));

            return "zalecane odpowiednie poszerzenie skrajni drogi po stronie niżej położonej krawędzi z uwagi na zwiększone pochylenie poprzeczne jezdni";
    }

}    
