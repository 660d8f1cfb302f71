/*
 * Event payload naming an obstacle by its Guid, together with a route kilometre and an obstacle
 * angle; all three are set once in the constructor and cannot change.
 */
using System;

namespace BridgeVarGen.Events
{
    public class ObstacleKmAngleChangedEventArgs : EventArgs
    {
        public Guid Id { get; }
        public double RouteKm { get; }
        public double ObstacleAngle { get; }
        public ObstacleKmAngleChangedEventArgs(Guid Id, double RouteKm, double ObstacleAngle)
        {
            this.Id = Id;
            this.RouteKm = RouteKm;
            this.ObstacleAngle = ObstacleAngle;
        }
    }
}
