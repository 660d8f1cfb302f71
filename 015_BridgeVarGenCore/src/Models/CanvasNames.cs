/*
 * Names the three canvases that ICanvasProvider.Get and IReportRenderService.RenderCanvas accept.
 */
namespace BridgeVarGen.Core.Models;
public enum CanvasNames
{
    TopView,
    Levels,
    Results
}
