/*
 * Picks the WPF view matching the runtime type of an obstacle view model, for report rendering;
 * the caller sets DataContext. The five arms mirror the view models made by
 * ObstacleReportViewModelFactory, and any other type throws NotSupportedException.
 */
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Obstacles.Canyon.View;
using BridgeVarGen.Obstacles.Canyon.ViewModels;
using BridgeVarGen.Obstacles.Others.View;
using BridgeVarGen.Obstacles.Others.ViewModels;
using BridgeVarGen.Obstacles.Railway.View;
using BridgeVarGen.Obstacles.Railway.ViewModels;
using BridgeVarGen.Obstacles.River.View;
using BridgeVarGen.Obstacles.River.ViewModels;
using BridgeVarGen.Obstacles.Road.View;
using BridgeVarGen.Obstacles.Road.ViewModels;
using System.Windows;

namespace BridgeVarGen.Services.Reports
{
    public class ObstacleReportViewFactory
    {
        public FrameworkElement Create(IObstacleViewModel vm)
        {
            // A null vm matches no type pattern, so it reaches the last arm, where vm.GetType()
            // throws a NullReferenceException.
            return vm switch
            {
                RoadObstacleViewModel _ => new RoadObstacleView(),
                RiverObstacleViewModel _ => new RiverObstacleView(),
                CanyonObstacleViewModel _ => new CanyonObstacleView(),
                RailwayObstacleViewModel _ => new RailwayObstacleView(),
                ObstacleOthersViewModel _ => new ObstacleOthersView(),
                _ => throw new NotSupportedException(
                    "Unsupported VM type: " + vm.GetType().Name)
            };
        }
    }
}
