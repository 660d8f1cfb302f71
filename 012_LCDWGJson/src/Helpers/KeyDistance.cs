/*
 * Pairs a key with a distance; CrossBarDataGeometry keeps a list of these. The empty constructor
 * serves deserialization.
 */
namespace LC_DWGJson.Helpers;

public class KeyDistance
{
    public string sKey { get; set; }
    public double rDistance { get; set; }

    public KeyDistance(){}
    public KeyDistance(string key, double distance)
    {
        sKey = key;
        rDistance = distance;
    }
}
