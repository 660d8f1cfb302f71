namespace BridgeVarGen.Obstacles.Road
{
    /// <summary>
    /// Transverse slope form of the carriageway surface.
    /// </summary>
    public enum RoadCrossSectionShape
    {
        crowned,       // Dwuspadowa - pas pochylony w obie strony
        singleCrossSlope       // Jednospadowa - pas pochylony w jedną stronę
    }
}
