/*
 * Adds no members; PillarSectionBuilder picks rows by RoadClass, BodyType and nearest BodyH.
 */
namespace BridgeVarGen.Generator.SupportsData.CSV
{
    public class PillarGeometryData : SupportBaseData
    {
    }
}
