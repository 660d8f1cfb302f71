using System.Text.Json.Serialization;
using LC_DWGJson.Helpers;

namespace LC_DWGJson.Geometry;

public class SlopeGeometry : GeometryBase
{
    public double[] pInsert { get; set; } // Punkt wstawienia bloku 
    public double rSlope { get; set; } // wartość spadku poprzecznego
    public eWidth iHeightEGrubosc { get; set; } // wysokość oraz grubość linii tekstu
    public double rWidthFactor { get; set; } // współczynnik szerokości tektu 
    
    /// <summary>
    /// Same defaults as GradeGeometry: G018 and width factor 0.8.
    /// </summary>
    public SlopeGeometry(double[] pInsert, double rSlope,eWidth iHeightEGrubosc = eWidth.G018,double rWidthFactor = 0.8)
    {
        this.pInsert = pInsert;
        this.rSlope = rSlope;
        this.iHeightEGrubosc = iHeightEGrubosc;
        this.rWidthFactor = rWidthFactor;
    }
    /// <summary>
    /// Used when reading JSON.
    /// </summary>
    public SlopeGeometry() { }
}
