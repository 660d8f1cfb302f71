/*
 * Produces report PNGs in a Temp folder next to the window data path. RenderObstacle builds an
 * off-screen view for one obstacle from the two factories, lays it out, prepares it and renders
 * its element named baseCanvas; the canvas methods render live elements fetched from the provider
 * given to PassCanvasProvider, which must be called before them. Every image goes through
 * UIRenderService.RenderToPng with whitespace cropping.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.Services;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Obstacles.Canyon.View;
using BridgeVarGen.Obstacles.Others.View;
using BridgeVarGen.Obstacles.Railway.View;
using BridgeVarGen.Obstacles.River.View;
using BridgeVarGen.Obstacles.Road.View;
using BridgeVarGen.Program.State;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace BridgeVarGen.Services.Reports
{
    public class ReportRenderService : IReportRenderService
    {
        private readonly ObstacleReportViewModelFactory _vmFactory;
        private readonly ObstacleReportViewFactory _viewFactory;
        private readonly UIRenderService _uiRender;
        private ICanvasProvider CanvasProvider {  get; set; }

        private string renderDirectory;

        public ReportRenderService(ObstacleReportViewModelFactory vmFactory, ObstacleReportViewFactory viewFactory, UIRenderService uiRender)
        {
            _vmFactory = vmFactory;
            _viewFactory = viewFactory;
            _uiRender = uiRender;
            // The folder is fixed at construction from the state's WindowDataPath, which must
            // already be set: a null path makes GetDirectoryName return null and Path.Combine
            // throw.
            this.renderDirectory = Path.Combine(Path.GetDirectoryName(AppStateManager.StateService.State.WindowDataPath)!, "Temp");

            if (!Directory.Exists(renderDirectory))
                Directory.CreateDirectory(renderDirectory);
            else
            {
                // Existing files are deleted so each instance starts from an empty folder;
                // subfolders are left in place.
                var files = Directory.GetFiles(renderDirectory); foreach (var file in files)
                    File.Delete(file);
            }
        }
        public void PassCanvasProvider(ICanvasProvider canvasProvider)
        {
            this.CanvasProvider = canvasProvider;
        }

        public string RenderObstacle(IObstacle obstacle, double dpi)
        {
            // WPF elements must be created and rendered on the UI thread; Invoke blocks the caller
            // until the PNG path is returned.
            return Application.Current.Dispatcher.Invoke(() =>
            {
                var vm = _vmFactory.Create(obstacle);
                var view = _viewFactory.Create(vm);
                view.DataContext = vm;
                // Measuring with infinite space lets the view take its own desired size, and
                // arranging at that size gives it a non-zero ActualWidth and ActualHeight, which
                // CreateBitmap requires.
                view.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                view.Arrange(new Rect(view.DesiredSize));
                view.UpdateLayout();

                switch (view)
                {
                    case RoadObstacleView v: v.InitializeForRender(); break;
                    case RiverObstacleView v: v.InitializeForRender(); break;
                    case CanyonObstacleView v: v.InitializeForRender(); break;
                    case RailwayObstacleView v: v.InitializeForRender(); break;
                    case ObstacleOthersView v: v.InitializeForRender(); break;
                }

                // FindCanvas returns null when no element is named baseCanvas.
                var canvas = FindCanvas(view);

                string path = Path.Combine(renderDirectory, HelpMet.GiveObstacleBitmapName(obstacle));
                return _uiRender.RenderToPng(canvas!, path, dpi,true);
            });
        }

        public string RenderCanvas(CanvasNames canvasName,  double dpi)
        {
            var element = this.CanvasProvider.Get(canvasName);

            // The file is named after the enum value, so rendering the same canvas again
            // overwrites the earlier image.
            string path = Path.Combine(renderDirectory, $"{canvasName.ToString()}.png");
            return _uiRender.RenderToPng(element!, path, dpi,true);
        }
        /// <summary>
        /// The pre-render action runs at DataBind priority; the empty ApplicationIdle dispatch
        /// awaited after it runs only once pending layout and render work is done, so the canvas
        /// fetched next reflects the action's changes.
        /// </summary>
        public async Task<string> RenderCanvasAsync(CanvasNames canvasName, Action? beforeRender, string fileName, double dpi)
        {
            // wykonaj akcję pre-render w UI dispatcherze
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                beforeRender?.Invoke();
            }, System.Windows.Threading.DispatcherPriority.DataBind);

            // poczekaj, aż layout + rendering zostaną zakończone
            await Application.Current.Dispatcher.InvokeAsync(() => { }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);

            var element = this.CanvasProvider.Get(canvasName);

            string path = Path.Combine(renderDirectory, fileName);
            return _uiRender.RenderToPng(element!, path, dpi,true);
        }

        /// <summary>
        /// Depth-first search through the visual tree, checking the element itself before its
        /// children; the first match in child order wins.
        /// </summary>
        private FrameworkElement? FindCanvas(DependencyObject root)
        {
            if (root is FrameworkElement fe && fe.Name == "baseCanvas")
                return fe;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                var child = VisualTreeHelper.GetChild(root, i);
                var res = FindCanvas(child);
                if (res != null)
                    return res;
            }

            return null;
        }
    }
}
