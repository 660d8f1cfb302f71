/*
 * Two enums: RailTiltDirection gives left or right, and TrackbedMinDpPoint names one of four track
 * and rail combinations.
 */
namespace BridgeVarGen.Obstacles.Railway
{
    public enum RailTiltDirection
    {
        left,
        right
    }
    
    public enum TrackbedMinDpPoint
    {
        trackL_railL,
        trackL_railR,
        trackR_railL,
        trackR_railR
    }
}
