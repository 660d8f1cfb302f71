using BridgeVarGen.Core.Models;
using System;

namespace BridgeVarGen.Events
{
    public class ObstacleChangedEventArgs : EventArgs
    {
        // Event could manage sending a specified given obstacle, but it is not needed
        public IObstacle Obstacle { get; }
        // Every property is needed to enable or suppress invoking of an action in Model (GeneratorModel) 
        // we can change list of obstacles without the need to trigger the methods (thus we use property switches)
        public bool Added { get; }
        public bool Updated { get; }
        public bool Removed { get; }
        /// <summary>
        /// The three flags are independent; nothing stops a caller from setting more than one or
        /// none.
        /// </summary>
        public ObstacleChangedEventArgs(IObstacle obstacle, bool added, bool updated, bool removed)
        {
            Obstacle = obstacle;
            Added = added;
            Updated = updated;
            Removed = removed;
        }
    }
}
