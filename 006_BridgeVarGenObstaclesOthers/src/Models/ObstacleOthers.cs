/*
 * Models a generic rectangular obstacle set by two distances from an observed axis, a total width
 * and a height above an absolute altitude. GiveElementsToDraw refreshes Results, then
 * AddObstRectangle builds the outline. AddObstRectangle stores the two bottom corners in pLd and
 * pPd, which FillListOfBottomPointsForSupportsHeightLocalization reads later, so that method
 * reflects the latest drawing. In defining mode labelled dimensions are added. Otherwise edge
 * points relative to the offset and a km label are produced, and CAD entities too when a document
 * is given.
 */
using System.Collections.Generic;
using LC_CDM;
using LC_DWGJson;
using LC_DWGJson.Document;
using LC_DWGJson.Helpers;
using LC_Szkicowniki;

using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.Drawing;

namespace BridgeVarGen.Obstacles.Others.Models;
public class ObstacleOthers: ObstacleBase, ICopyable<ObstacleOthers>
{
	/// <summary>
	/// Only affects drawing here, by choosing which dimensions get the flag in AddObstRectangle.
	/// </summary>
	public ObstacleSymType ObstSymType { get; set; }
	public double DistAxisLeft { get; set; }
	public double DistAxisRight { get; set; }
	/// <summary>
	/// The rectangle's span comes from this value rather than from DistAxisRight, so the two stay
	/// consistent only while TotalWidth equals their sum.
	/// </summary>
	public double TotalWidth { get; set; }
	public double TotalHeight { get; set; }

    /// <summary>
    /// Defaults give a 20-wide, 5-high obstacle with equal axis distances; unlike the other
    /// constructor this one leaves Results unfilled.
    /// </summary>
    public ObstacleOthers() : base()
    {
		Id = System.Guid.NewGuid();
		Name = "Inna";
        ObstacleType = ObstacleType.Others;
        ObstSymType = ObstacleSymType.symmetrical;
        DistAxisLeft = 10;
		DistAxisRight = 10;
		TotalWidth = DistAxisLeft + DistAxisRight;
        TotalHeight = 5;
        AbsoluteAltitude = 90;
    }

	public ObstacleOthers(int nr, string name, double km, double angle, double altitude) : base()
    {
        Nr = nr;
        Name = name;
        RouteKm = km;
        ObstacleAngle = angle;
        AbsoluteAltitude = altitude;
		Id = System.Guid.NewGuid();

        ObstacleType = ObstacleType.Others;
        ObstSymType = ObstacleSymType.symmetrical;
        DistAxisLeft = 10;
        DistAxisRight = 10;
        TotalWidth = DistAxisLeft + DistAxisRight;
        TotalHeight = 5;

		// Fills Results at once so they are valid before the first drawing.
		CalculateResults();
    }

    /// <summary>
    /// Copies base fields first, then this class's; a null target is ignored and TotalWidth is
    /// copied as stored, not recomputed.
    /// </summary>
    public void CopyToOriginal(ObstacleOthers target)
	{
		if (target == null)
			return;
		base.CopyToOriginal(target);

		target.ObstSymType = ObstSymType;
        target.DistAxisLeft = DistAxisLeft;
        target.DistAxisRight = DistAxisRight;
        target.TotalWidth = TotalWidth;
        target.TotalHeight = TotalHeight;
	}

    /// <summary>
    /// Each result is its input rounded to two decimals, e.g. a width of 20.456 becomes 20.46.
    /// </summary>
    public override void CalculateResults()
    {
        Results.LeftAxisDistans = System.Math.Round(DistAxisLeft,2);
		Results.RightAxisDistans = System.Math.Round(DistAxisRight, 2);
        Results.TotalWidth = System.Math.Round(TotalWidth, 2);
        Results.MaxHeightAboveAbsoluteAlt = System.Math.Round(TotalHeight, 2);
    }

	/// <summary>
	/// Uses the corners saved by the last AddObstRectangle call, shifted back by the offset so they
	/// are relative to the drawing's point p0 in non-defining mode.
	/// </summary>
	public override void FillListOfBottomPointsForSupportsHeightLocalization(double offsetX, double offsetY)
	{
        BottomObstaclePoints = new List<CDMPunkt>();
        BottomObstaclePoints.Add(new CDMPunkt(pLd.X - offsetX, pLd.Y - offsetY));
        BottomObstaclePoints.Add(new CDMPunkt(pPd.X - offsetX, pPd.Y - offsetY));
    }

	private CDMPunkt pLd;
	private CDMPunkt pPd;
    public override ElementyDoNarysowania GiveElementsToDraw(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units, bool definingObstacle, CadDocument CADgen, double imposedScaleFactor = 0.0, double offsetX = 0.0, double offsetY = 0.0)
    {
        definingObstacleDrawingMode = definingObstacle;
        drawingLinesScale = Options.GiveLineScale(definingObstacle);
        ElementyDoNarysowania elem = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);

		CDMPunkt pointZero;
		double scaleFactor;
        // Defining mode draws about the origin at scale 1; otherwise the obstacle is placed at the
        // offset with the imposed scale factor.
        if (definingObstacle)
        {
			pointZero = new CDMPunkt(0.0, 0.0);
			scaleFactor = 1.0;
        }
        else
        {
			pointZero = new CDMPunkt(offsetX, offsetY);
			scaleFactor = imposedScaleFactor;
        }

        // Refreshes Results so the dimension labels drawn next match the current inputs.
        CalculateResults();
        AddObstRectangle(elem, pointZero, scaleFactor,  offsetX, offsetY, CADgen);

        return elem;
	}

	private void AddObstRectangle(ElementyDoNarysowania elem, LC_CDM.CDMPunkt p0, double scaleFactor, double offsetX, double offsetY, LC_DWGJson.Document.CadDocument CADgen)
	{
		// pLd lies DistAxisLeft from p0 via PolarL, pLg lies TotalHeight from pLd via PolarG, and
		// pPg and pPd lie TotalWidth from pLg and pLd via PolarP; with the defaults pLd is 10 from
		// p0, pLg 5 from pLd and pPd 20 from pLd.
		pLd = p0.PolarL(DistAxisLeft);
		var pLg = pLd.PolarG(TotalHeight);
		var pPg = pLg.PolarP(TotalWidth);
		pPd = pLd.PolarP(TotalWidth);
		// The same point order is reused for the screen polyline and the CAD polyline.
		var kol = new LC_CDM.CDMKolekcjaPunktow
		{
			listaPkt = new List<LC_CDM.CDMPunkt> { pPg, pPd, pLd, pLg }
		};

		//prostokąt obrysu przeszkody
		elem.DodajPolilinie(kol, Options.brushObstaclesGauge, Options.lineThicknessObstacle / drawingLinesScale);


		//lina reprezentująca superstrukturę
		elem.DodajLiniePrzerywana(pLg, pPg, Options.brushObstaclesSuperstructure, Options.lineThicknessObstacleAxis / drawingLinesScale,  drawingLinesScale * 0.7, drawingLinesScale * 0.3);

		//oś obserwowana
		elem.DodajLinieOsiowa(p0.PolarG(TotalHeight + 2.0), p0.PolarD(2.0), Options.brushObstaclesAxis, Options.lineThicknessObstacleAxis / drawingLinesScale,
				drawingLinesScale * 0.5, drawingLinesScale * 0.2, drawingLinesScale * 0.25);

		var fontHeight = definingObstacleDrawingMode ? 12 : Options.levelsFontSize;
		elem.DodajZnakKoty(p0, System.Math.Round(AbsoluteAltitude, 2), 
               drawingLinesScale * 0.5, 
               0.5 / drawingLinesScale, 
               fontHeight, fontHeight + 4, 
               System.Windows.Media.Brushes.Black, Options.brushDistinctColor);

		//wymiarowanie
        if (definingObstacleDrawingMode == true)
        {
			// The flag passed to each dimension follows the symmetry: the axis distances get it
			// when non-symmetrical, the total width when symmetrical, the height always; OOL, OOP,
			// CSP and HSK are the keys OthersTextBoxBindingProvider maps to view-model properties.
			bool isSymmetrical = ObstSymType == ObstacleSymType.symmetrical;
			bool isNonSymmetrical = ObstSymType == ObstacleSymType.nonSymmetrical;
			elem.DodajWymiar(pLg, p0.PolarG(TotalHeight), KierOdsuniecia.pionowo, pLg.PolarG(1.5), 
							System.Windows.Media.Brushes.Black, "OOL", $"{Results.LeftAxisDistans:F2}",
							isNonSymmetrical, 2, Options.obstacleDimsOpacity, 12, 80, 20, 7);
            elem.DodajWymiar(p0.PolarG(TotalHeight), pPg, KierOdsuniecia.pionowo, pPg.PolarG(1.5), 
							System.Windows.Media.Brushes.Black, "OOP", $"{Results.RightAxisDistans:F2}",
							isNonSymmetrical, 2, Options.obstacleDimsOpacity, 12, 80, 20, 7);
            elem.DodajWymiar(pLg, pPg, KierOdsuniecia.pionowo, pLg.PolarG(2.5), 
							System.Windows.Media.Brushes.Black, "CSP", $"{Results.TotalWidth:F2}",
							isSymmetrical, 2, Options.obstacleDimsOpacity, 12, 80, 20, 7);
            elem.DodajWymiar(pPd, pPg, KierOdsuniecia.poziomo, pPd.PolarP(1.5), 
							System.Windows.Media.Brushes.Black, "HSK", $"{Results.MaxHeightAboveAbsoluteAlt:F2}",
							true, 2, Options.obstacleDimsOpacity, 12, 80, 20, 7);
		}

		//górna krawędź przeszkody
		if (definingObstacleDrawingMode == false)
		{
			// Top points are stored relative to the offset, like the bottom points filled right
			// after.
			TopObstaclePoints = new List<CDMPunkt>();

			TopObstaclePoints.Add(new CDMPunkt(pLg.X - offsetX, pLg.Y - offsetY));
			TopObstaclePoints.Add(new CDMPunkt(pPg.X - offsetX, pPg.Y - offsetY));
      
            FillListOfBottomPointsForSupportsHeightLocalization(offsetX, offsetY);

			//znak osi obserwowanej
			var pLgg = p0.PolarG(TotalHeight);
            // Short axis mark above the obstacle top, then the route km printed with one decimal.
            elem.DodajLinie(pLgg.PolarG(4.0), pLgg.PolarG(7.0), Options.brushObstaclesAxis, Options.lineThicknessObstacleAxis / (1.5 * drawingLinesScale), 1.0, 5);

			//opisanie kilometra przeszkody
            elem.DodajTekst(pLgg.PolarG(8).PolarP(0.5), Options.brushObstaclesAxis, System.Windows.Media.Brushes.Transparent, System.Windows.Media.Brushes.Transparent, 
                1.0, 8, string.Format("{0:F1}", RouteKm), 50, 16, Align.L, 0.0,
                System.Windows.HorizontalAlignment.Left, System.Windows.VerticalAlignment.Center, 10, "");
		}

		//dodawanie do pliku DXF
		if (CADgen != null && definingObstacleDrawingMode == false)
		{
			// The name text is skipped when Name is null or empty; the altitude block carries
			// AbsoluteAltitude with two decimals as its attribute.
			CADgen.AddPolyline_fromCDM(kol, true, true, CADoptions.layerObst + "-L", CADoptions.ObsLineThin,  CADoptions.DashedLineName);
			CADgen.AddLine_fromCDM(p0.PolarG(TotalHeight + 0.5), p0.PolarD(1), true, CADoptions.layerObst + "-L", CADoptions.ObsAxisLine, CADoptions.ObsAxisLineName);
			if (string.IsNullOrEmpty(Name) == false)
				CADgen.AddText_fromCDM(Name, p0.PolarL(0.15).PolarG(1), true, CADoptions.TextHeightNormal, 90, LC_DWGJson.MeasurementMode.EnumWidth, LC_DWGJson.TextHorizontalJustification.Left,
							CADoptions.layerObst + "-T", CADoptions.TextColorThick, CADoptions.TextWidthFactor, false, "Continuous", 0);
			CADgen.AddInsert_fromCDM(CADoptions.kotaObst, p0, true, 1.0, 1.0, 1.0, 0.0,
				new List<BlockAttribute>() { new BlockAttribute() { sTag = CADoptions.kotaObstTag, sValue = $"{AbsoluteAltitude:F2}" } }, CADoptions.layerObst + "-T", CADoptions.TextHeightNormal);
        }
    }
}
