/*
 * Renders an obstacle or a named canvas to a string at a chosen dpi. PassCanvasProvider supplies
 * an ICanvasProvider.
 */
using BridgeVarGen.Core.Models;

namespace BridgeVarGen.Core.Services;

public interface IReportRenderService
{
    string RenderObstacle(IObstacle obstacle, double dpi);
    string RenderCanvas(CanvasNames canvasName, double dpi);
    /// <summary>
    /// dpi defaults to 150 when it is omitted.
    /// </summary>
    Task<string> RenderCanvasAsync(CanvasNames canvasName, Action beforeRender, string fileName, double dpi = 150);
    void PassCanvasProvider(ICanvasProvider canvasProvider);
}
