/*
 * A tag and value pair for one attribute of a block, kept in the attribute list of InsertGeometry.
 */
using LC_DWGJson.Geometry;

namespace LC_DWGJson.Helpers;

public class BlockAttribute
{
    public string sTag { get; set; }
    public string sValue { get; set; }
    
    public BlockAttribute(){}
}
