/*
 * Geometry for a block reference: block name, insertion point, scale on each of the three axes,
 * rotation, and a list of tag/value attributes.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Helpers;

namespace LC_DWGJson.Geometry;

public class InsertGeometry : GeometryBase
{
    public string sBlockName { get; set; }
    public double[] pInsert { get; set; }
    public double rScaleX { get; set; }
    public double rScaleY { get; set; }
    public double rScaleZ { get; set; }
    public double rInsertRotation { get; set; }
    public List<BlockAttribute> lAttributes { get; set; }
    
    /// <summary>
    /// lAttributes keeps the list passed in, so the caller and this object share it.
    /// </summary>
    public InsertGeometry(string sBlockName, double[] pInsert, double rScaleX, double rScaleY, double rScaleZ, double rInsertRotation, List<BlockAttribute> lAttributes)
    {
        this.sBlockName = sBlockName;
        this.pInsert = pInsert;
        this.rScaleX = rScaleX;
        this.rScaleY = rScaleY;
        this.rScaleZ = rScaleZ;
        this.rInsertRotation = rInsertRotation;
        this.lAttributes = lAttributes;
    }
    /// <summary>
    /// Used by deserialization; absent properties stay null or zero, and absent scales therefore
    /// read as 0.
    /// </summary>
    public InsertGeometry() { }
}
