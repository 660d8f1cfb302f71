/*
 * Holds a flat set of numeric settings, each a double backed by a private field, and reports
 * changes through INotifyPropertyChanged so listeners can refresh. Each setter compares the
 * incoming value with the stored one. Only when they differ does it store the value and call
 * NotifyChange, which raises PropertyChanged with the setter's property name. CopyFrom pushes
 * another instance's values through those same setters. Clone builds a fresh instance and fills it
 * with CopyFrom, so afterwards the two objects hold separate values.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BridgeVarGen.Generator.Settings
{
    public class AppSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts with an empty handler, so the delegate is not null even before anyone subscribes.
        /// Handlers added later are combined with it, and removing them leaves the empty one in
        /// place.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        /// <summary>
        /// The compiler fills propertyChange with the name of the calling member, so a call from
        /// the dxUN setter raises PropertyChanged with "dxUN". A call from anywhere other than a
        /// property setter must pass the name explicitly, or listeners get the caller's name
        /// instead.
        /// </summary>
        protected void NotifyChange([CallerMemberName] string propertyChange = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyChange));
            }
        }

        /// <summary>
        /// Backing fields start at 0 until a setter or CopyFrom assigns them, so a fresh instance
        /// reports 0 for every setting.
        /// </summary>
        private double _dxUN;
        public double dxUN
        {
            get => _dxUN;
            set
            {
                // Assigning the value already stored returns here without raising PropertyChanged.
                // Because == on double is false for NaN, assigning NaN raises the event every
                // time, even when NaN is already stored. Because 0.0 == -0.0 is true, switching
                // between them stores nothing.
                if (_dxUN == value) return;
                // The value is stored before notifying, so a listener that reads dxUN inside its
                // handler already sees the new value.
                _dxUN = value;
                NotifyChange();
            }
        }

        private double _dxMove;
        public double dxMove
        {
            get => _dxMove;
            set
            {
                if (_dxMove == value) return;
                _dxMove = value;
                NotifyChange();
            }
        }

        private double _factorSideSpans;
        public double factorSideSpans
        {
            get => _factorSideSpans;
            set
            {
                if (_factorSideSpans == value) return;
                _factorSideSpans = value;
                NotifyChange();
            }
        }

        private double _UNasphaltThickness;
        public double UNasphaltThickness
        {
            get => _UNasphaltThickness;
            set
            {
                if (_UNasphaltThickness == value) return;
                _UNasphaltThickness = value;
                NotifyChange();
            }
        }

        private double _InitialFoundationDepth;
        public double InitialFoundationDepth
        {
            get => _InitialFoundationDepth;
            set
            {
                if (_InitialFoundationDepth == value) return;
                _InitialFoundationDepth = value;
                NotifyChange();
            }
        }

        private double _MinimumSoilCover;
        public double MinimumSoilCover
        {
            get => _MinimumSoilCover;
            set
            {
                if (_MinimumSoilCover == value) return;
                _MinimumSoilCover = value;
                NotifyChange();
            }
        }

        private double _FoundationDepthStep;
        public double FoundationDepthStep
        {
            get => _FoundationDepthStep;
            set
            {
                if (_FoundationDepthStep == value) return;
                _FoundationDepthStep = value;
                NotifyChange();
            }
        }

        private double _PileFI;
        public double PileFI
        {
            get => _PileFI;
            set
            {
                if (_PileFI == value) return;
                _PileFI = value;
                NotifyChange();
            }
        }

        private double _PileLength;
        public double PileLength
        {
            get => _PileLength;
            set
            {
                if (_PileLength == value) return;
                _PileLength = value;
                NotifyChange();
            }
        }

        private double _PileSpacing;
        public double PileSpacing
        {
            get => _PileSpacing;
            set
            {
                if (_PileSpacing == value) return;
                _PileSpacing = value;
                NotifyChange();
            }
        }

        private double _BearSeatH;
        public double BearSeatH
        {
            get => _BearSeatH;
            set
            {
                if (_BearSeatH == value) return;
                _BearSeatH = value;
                NotifyChange();
            }
        }

        private double _ExpJointWidth;
        public double ExpJointWidth
        {
            get => _ExpJointWidth;
            set
            {
                if (_ExpJointWidth == value) return;
                _ExpJointWidth = value;
                NotifyChange();
            }
        }

        private double _BackWallB;
        public double BackWallB
        {
            get => _BackWallB;
            set
            {
                if (_BackWallB == value) return;
                _BackWallB = value;
                NotifyChange();
            }
        }

        private double _WingBottomSlope;
        public double WingBottomSlope
        {
            get => _WingBottomSlope;
            set
            {
                if (_WingBottomSlope == value) return;
                _WingBottomSlope = value;
                NotifyChange();
            }
        }

        private double _FoundationTopSlope;
        public double FoundationTopSlope
        {
            get => _FoundationTopSlope;
            set
            {
                if (_FoundationTopSlope == value) return;
                _FoundationTopSlope = value;
                NotifyChange();
            }
        }

        private double _ApproachSlabCantDepth;
        public double ApproachSlabCantDepth
        {
            get => _ApproachSlabCantDepth;
            set
            {
                if (_ApproachSlabCantDepth == value) return;
                _ApproachSlabCantDepth = value;
                NotifyChange();
            }
        }

        private double _ApproachSlabCantWidth;
        public double ApproachSlabCantWidth
        {
            get => _ApproachSlabCantWidth;
            set
            {
                if (_ApproachSlabCantWidth == value) return;
                _ApproachSlabCantWidth = value;
                NotifyChange();
            }
        }

        private double _ApproachSlabSlope;
        public double ApproachSlabSlope
        {
            get => _ApproachSlabSlope;
            set
            {
                if (_ApproachSlabSlope == value) return;
                _ApproachSlabSlope = value;
                NotifyChange();
            }
        }

        private double _SeatCorpH;
        public double SeatCorpH
        {
            get => _SeatCorpH;
            set
            {
                if (_SeatCorpH == value) return;
                _SeatCorpH = value;
                NotifyChange();
            }
        }

        private double _WallFromFundEnd;
        public double WallFromFundEnd
        {
            get => _WallFromFundEnd;
            set
            {
                if (_WallFromFundEnd == value) return;
                _WallFromFundEnd = value;
                NotifyChange();
            }
        }

        private double _SlopeBerm;
        public double SlopeBerm
        {
            get => _SlopeBerm;
            set
            {
                if (_SlopeBerm == value) return;
                _SlopeBerm = value;
                NotifyChange();
            }
        }

        private double _beamsTSpacing;
        public double BeamsTSpacing
        {
            get => _beamsTSpacing;
            set
            {
                if (_beamsTSpacing == value) return;
                _beamsTSpacing = value;
                NotifyChange();
            }
        }

        private double _steelBeamsSpacing;
        public double SteelBeamsSpacing
        {
            get => _steelBeamsSpacing;
            set
            {
                if (_steelBeamsSpacing == value) return;
                _steelBeamsSpacing = value;
                NotifyChange();
            }
        }

        /// <summary>
        /// Copies all 23 settings from other through the public setters. Each value that differs
        /// raises its own PropertyChanged on this instance, and equal values raise nothing. Passing
        /// null throws a NullReferenceException at the first read. A new property must also be
        /// added here; otherwise CopyFrom leaves it unchanged and Clone leaves it at 0.
        /// </summary>
        public void CopyFrom(AppSettings other)
        {
            // Values are assigned one at a time in this order, so a listener reacting to the dxUN
            // change still sees every later setting holding its old value.
            this.dxUN = other.dxUN;
            this.dxMove = other.dxMove;
            this.factorSideSpans = other.factorSideSpans;
            this.UNasphaltThickness = other.UNasphaltThickness;
            this.InitialFoundationDepth = other.InitialFoundationDepth;
            this.MinimumSoilCover = other.MinimumSoilCover;
            this.FoundationDepthStep = other.FoundationDepthStep;
            this.PileFI = other.PileFI;
            this.PileLength = other.PileLength;
            this.PileSpacing = other.PileSpacing;
            this.BearSeatH = other.BearSeatH;
            this.ExpJointWidth = other.ExpJointWidth;
            this.BackWallB = other.BackWallB;
            this.WingBottomSlope = other.WingBottomSlope;
            this.FoundationTopSlope = other.FoundationTopSlope;
            this.ApproachSlabCantDepth = other.ApproachSlabCantDepth;
            this.ApproachSlabCantWidth = other.ApproachSlabCantWidth;
            this.ApproachSlabSlope = other.ApproachSlabSlope;
            this.SeatCorpH = other.SeatCorpH;
            this.WallFromFundEnd = other.WallFromFundEnd;
            this.SlopeBerm = other.SlopeBerm;
            this.BeamsTSpacing = other.BeamsTSpacing;
            // After this line every setting matches other, but each object keeps its own
            // subscribers and nothing links the two afterwards.
            this.SteelBeamsSpacing = other.SteelBeamsSpacing;
        }

        // Metoda zwracająca całkowicie nowy klon w pamięci
        public AppSettings Clone()
        {
            // The new instance carries only the default empty handler, so the events that CopyFrom
            // raises while filling it reach no outside listener.
            var copy = new AppSettings();
            copy.CopyFrom(this);
            // Every setting is a double, so the clone holds independent values, and later changes
            // to either object do not show in the other.
            return copy;
        }
    }
}
