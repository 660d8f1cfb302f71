/*
 * Holds one drawing entity: a kind string in sEntity, a layer, a line weight, a colour, a linetype
 * and one geometry object, whose concrete class CadEntityJsonConverter picks from sEntity when
 * reading.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Geometry;

namespace LC_DWGJson;

public class CadEntity
{
    public string sEntity { get; set; }
    public string sLayer { get; set; }
    public eWidth sGrubosc { get; set; }
    public int iColor { get; set; }
    public string sLinetype { get; set; }
    public GeometryBase geometry { get; set; }
    
    /// <summary>
    /// Unless told otherwise, an entity goes on layer DRPrzTyp-L with weight G025, colour 0 and the
    /// Continuous linetype.
    /// </summary>
    public CadEntity(string sEntity, GeometryBase geometry, eWidth grubosc = eWidth.G025,string sLayer = "DRPrzTyp-L" , int iColor = 0, string sLinetype = "Continuous")
    {
        this.sEntity = sEntity;
        this.sLayer = sLayer;
        sGrubosc = grubosc;
        this.iColor = iColor;
        this.sLinetype = sLinetype;
        this.geometry = geometry;
    }
    public CadEntity() { }
}
