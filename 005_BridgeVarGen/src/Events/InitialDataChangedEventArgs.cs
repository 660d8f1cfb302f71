/*
 * Event payload carrying a total width and an angle; both are fixed in the constructor and are
 * read-only afterwards.
 */
using System;

namespace BridgeVarGen.Events
{
    public class InitialDataChangedEventArgs : EventArgs
    {
        public double TotalWidth { get; }
        public double Angle { get; }
        public InitialDataChangedEventArgs(double totalWidth, double angle)
        {
            this.TotalWidth = totalWidth;
            this.Angle = angle;
        }
    }
}
