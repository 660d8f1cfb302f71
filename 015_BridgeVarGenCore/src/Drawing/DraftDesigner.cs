/*
 * Turns drawable element sets into shapes on a WPF Canvas, keeping the drawn collection in
 * kolekcjaObjNaCanvas so a later call can pass it to Usun with the canvas before drawing again.
 * One path takes a ready element set with an optional text-box handler; the other builds elements
 * from a list of obstacles at the canvas's current size. Both hand the collection, elements and
 * canvas to Draftsman.DodajObiektyNaCanvas.
 */
using System.Windows.Controls;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.ViewModels;
using LC_CDM;
using LC_Szkicowniki;
using BridgeVarGen.Core.Models;
using System.Collections.Generic;

namespace BridgeVarGen.Core.Drawing;

/// <summary>
/// Class for modyfing drawing of Levels on allocated canvas (VMBase class - MyCanvas)
/// </summary>
public class DraftDesigner
{

    /// <summary>
    /// Receives the drawn objects; it is reused across DrawOnCanvas calls while it holds items, and
    /// replaced by a new collection when it is null or empty.
    /// </summary>
    public CDMKolekcjaObiektowNarysowanych kolekcjaObjNaCanvas;
    ElementyDoNarysowania elems;
    /// <summary>
    /// Constructor
    /// </summary>
    public DraftDesigner()
    {
    }
    /// <summary>
    /// created from single obstacle
    /// </summary>
    /// <param name="MyCanvas"></param>
    /// <param name="elems"></param>
    public void DrawOnCanvas(Canvas MyCanvas, ElementyDoNarysowania elems, TBEventHandlers TBcanvasHandler = null)
    {

        // A null canvas returns before any field is touched, so the stored elements and collection
        // stay as they were.
        if (MyCanvas == null)
            return;
        if (kolekcjaObjNaCanvas != null && kolekcjaObjNaCanvas.ListaObiektow.Count > 0)
            kolekcjaObjNaCanvas.Usun(MyCanvas);
        else
            kolekcjaObjNaCanvas = new CDMKolekcjaObiektowNarysowanych();

        this.elems = elems;
        Draftsman.DodajObiektyNaCanvas(kolekcjaObjNaCanvas, elems, MyCanvas, TBcanvasHandler);
    }
    /// <summary>
    /// create from list of obstacles
    /// </summary>
    /// <param name="obstacles"></param>
    /// <param name="MyCanvas"></param>
    public DraftDesigner(List<IObstacle> obstacles, Canvas MyCanvas)
    {
        if (MyCanvas == null)
            return;

        if (kolekcjaObjNaCanvas != null && kolekcjaObjNaCanvas.ListaObiektow.Count > 0)
            kolekcjaObjNaCanvas.Usun(MyCanvas);
        else
            kolekcjaObjNaCanvas = new CDMKolekcjaObiektowNarysowanych();

        // ActualHeight and ActualWidth are truncated to int, e.g. 412.7 becomes 412; both anchor
        // coordinates passed on are 0.5.
        int canvasH = (int)MyCanvas.ActualHeight;
        int canvasW = (int)MyCanvas.ActualWidth;
        Skala skalaRys = Skala.wewnetrzna;
        Jednostki jednostki = Jednostki.metry;

        if (obstacles == null || obstacles.Count == 0)
        {
            // With no obstacles, the element set is built from the canvas size alone, so
            // DodajObiektyNaCanvas is still called with a sized element set.
            elems = new ElementyDoNarysowania(canvasH, canvasW, 0.5, 0.5, jednostki, skalaRys);
            Draftsman.DodajObiektyNaCanvas(kolekcjaObjNaCanvas, elems, MyCanvas);
        }
        else
        {
            foreach (var obs in obstacles)
            {
                var drawElems = obs.GiveElementsToDraw(
                    canvasH,
                    canvasW,
                    0.5,
                    0.5,
                    skalaRys,
                    jednostki,
                    true,
                    null
                );

                elems += drawElems;
            }

            Draftsman.DodajObiektyNaCanvas(kolekcjaObjNaCanvas, elems, MyCanvas);
        }




    }


}
