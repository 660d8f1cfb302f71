/*
 * Defines an obstacle view model that exposes its IObstacle model, recalculates results, draws the
 * obstacle, saves and loads JSON by path, and accepts a notifier.
 */
using BridgeVarGen.Core.Models;
using ToastNotifications;

namespace BridgeVarGen.Core.ViewModels
{
    public interface IObstacleViewModel
    {
        void CalculateResults();
        IObstacle Model { get; }
        void DrawObstacle();
        void SaveToJson(string path);
        void LoadFromJson(string path);

        void SetNotifier(Notifier notifier);
    }
}
