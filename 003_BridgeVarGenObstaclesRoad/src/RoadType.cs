namespace BridgeVarGen.Obstacles.Road
{
    /// <summary>
    /// Whether traffic directions share a carriageway.
    /// </summary>
    public enum RoadType
    {
        singleCarriageway,       // Jednojezdniowa - wspólna jezdnia dla obu kierunków ruchu
        dualCarriageway         // Dwujezdniowa - osobne jezdnie dla obu kierunków
    }
}
