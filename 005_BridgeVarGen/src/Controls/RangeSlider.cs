/*
 * A WPF control with two thumbs on a track that select a sub-range between Minimum and Maximum,
 * keeping RightValue at least MinDistance above LeftValue. OnApplyTemplate finds the named
 * template parts and wires thumb drags and track clicks. Those handlers turn pixel offsets into
 * values using the track's ActualWidth, clamp them and set LeftValue or RightValue. UpdateVisuals
 * then places the thumbs, labels and range highlight on the Canvas. Any change to MinDistance,
 * LeftValue or RightValue re-coerces both values and redraws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BridgeVarGen.Controls
{
    public class RangeSlider : Control
    {
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(RangeSlider), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(RangeSlider), new PropertyMetadata(100.0));

        /// <summary>
        /// Changing MinDistance also runs OnValueChanged, so both ends are re-coerced against the
        /// new gap.
        /// </summary>
        public static readonly DependencyProperty MinDistanceProperty =
            DependencyProperty.Register(nameof(MinDistance), typeof(double), typeof(RangeSlider), new PropertyMetadata(0.0, OnValueChanged));

        /// <summary>
        /// The value binds two-way by default, so thumb moves flow back to a bound source, and
        /// CoerceLeftValue caps it at RightValue minus MinDistance.
        /// </summary>
        public static readonly DependencyProperty LeftValueProperty =
            DependencyProperty.Register(nameof(LeftValue), typeof(double), typeof(RangeSlider),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceLeftValue));

        public static readonly DependencyProperty RightValueProperty =
            DependencyProperty.Register(nameof(RightValue), typeof(double), typeof(RangeSlider),
                new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceRightValue));

        /// <summary>
        /// Template parts stay null until OnApplyTemplate resolves them by name.
        /// </summary>
        private Thumb? _leftThumb;
        private Thumb? _rightThumb;
        private FrameworkElement? _range;
        private FrameworkElement? _track;
        private TextBlock? _leftLabel;
        private TextBlock? _rightLabel;

        static RangeSlider()
        {
            // Makes WPF look up the default style keyed by this type, which supplies the template
            // with the named parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RangeSlider), new FrameworkPropertyMetadata(typeof(RangeSlider)));
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double MinDistance
        {
            get => (double)GetValue(MinDistanceProperty);
            set => SetValue(MinDistanceProperty, value);
        }

        public double LeftValue
        {
            get => (double)GetValue(LeftValueProperty);
            set => SetValue(LeftValueProperty, value);
        }

        public double RightValue
        {
            get => (double)GetValue(RightValueProperty);
            set => SetValue(RightValueProperty, value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RangeSlider slider)
            {
                // The left value is coerced first and the right one second. For example, with Left
                // 40, Right 50 and MinDistance 20, Left becomes min(40, 30) = 30 and Right stays
                // max(50, 50) = 50.
                slider.CoerceValue(LeftValueProperty);
                slider.CoerceValue(RightValueProperty);
                slider.UpdateVisuals();
            }
        }

        private static object CoerceLeftValue(DependencyObject d, object v)
        {
            var s = (RangeSlider)d;
            // Only an upper bound is applied here; the Minimum clamp is done in the drag and click
            // handlers.
            return Math.Min((double)v, s.RightValue - s.MinDistance);
        }

        private static object CoerceRightValue(DependencyObject d, object v)
        {
            var s = (RangeSlider)d;
            return Math.Max((double)v, s.LeftValue + s.MinDistance);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _leftThumb = GetTemplateChild("leftThumb") as Thumb;
            _rightThumb = GetTemplateChild("rightThumb") as Thumb;
            _range = GetTemplateChild("range") as FrameworkElement;
            _track = GetTemplateChild("track") as FrameworkElement;
            _leftLabel = GetTemplateChild("leftLabel") as TextBlock;
            _rightLabel = GetTemplateChild("rightLabel") as TextBlock;

            // HorizontalChange is a pixel offset, which MoveThumb scales into value units.
            _leftThumb.DragDelta += (s, e) => MoveThumb(e.HorizontalChange, left: true);
            _rightThumb.DragDelta += (s, e) => MoveThumb(e.HorizontalChange, left: false);

            // A press on the track jumps the nearer thumb to that point.
            _track.MouseDown += (s, e) =>
            {
                var p = e.GetPosition(_track);
                MoveNearestThumbToTrack(p.X);
            };

            // Pixel positions depend on ActualWidth, which is 0 before layout, so redraw once
            // loaded and on every resize.
            Loaded += (s, e) => UpdateVisuals();
            SizeChanged += (s, e) => UpdateVisuals();
        }

        private void MoveNearestThumbToTrack(double pos)
        {
            // A zero width would divide by zero in the scale.
            if (_track.ActualWidth == 0) return;
            // For example, a range of 0 to 100 on a 200 px track gives a scale of 0.5, so a click
            // at x = 80 maps to 40.
            double scale = (Maximum - Minimum) / _track.ActualWidth;
            double value = Minimum + pos * scale;

            // Ties go to the right thumb.
            if (Math.Abs(value - LeftValue) < Math.Abs(value - RightValue))
                LeftValue = Math.Max(Minimum, Math.Min(RightValue - MinDistance, value));
            else
                RightValue = Math.Min(Maximum, Math.Max(LeftValue + MinDistance, value));

            UpdateVisuals();
        }

        private void MoveThumb(double delta, bool left)
        {
            if (_track.ActualWidth == 0) return;
            double scale = (Maximum - Minimum) / _track.ActualWidth;
            // For example, a 10 px drag at a scale of 0.5 moves the value by 5.
            double valueDelta = delta * scale;

            if (left)
                LeftValue = Math.Max(Minimum, Math.Min(RightValue - MinDistance, LeftValue + valueDelta));
            else
                RightValue = Math.Min(Maximum, Math.Max(LeftValue + MinDistance, RightValue + valueDelta));

            UpdateVisuals();
        }

        private void UpdateVisuals()
        {
            if (_track == null || _track.ActualWidth == 0) return;
            double trackW = _track.ActualWidth;
            double valueRange = Maximum - Minimum;

            // For example, LeftValue 25 with Minimum 0, a range of 100 and a width of 200 gives
            // pos1 = 50.
            double pos1 = (LeftValue - Minimum) / valueRange * trackW;
            double pos2 = (RightValue - Minimum) / valueRange * trackW;

            // Subtracting half the element's width centers it on the value's position.
            Canvas.SetLeft(_leftThumb, pos1 - _leftThumb.ActualWidth / 2);
            Canvas.SetLeft(_rightThumb, pos2 - _rightThumb.ActualWidth / 2);
            Canvas.SetLeft(_leftLabel, pos1 - _leftLabel.ActualWidth / 2);
            Canvas.SetLeft(_rightLabel, pos2 - _rightLabel.ActualWidth / 2);

            // The left inset is pos1 and the right inset is trackW minus pos2, so the highlight
            // spans the thumbs. Positions 50 and 150 on a 200 px track give insets of 50 and 50.
            _range.Margin = new Thickness(pos1, 0, trackW - pos2, 0);

            // Math.Round rounds midpoints to the even number by default, so 2.5 shows as 2.
            _leftLabel.Text = Math.Round(LeftValue).ToString();
            _rightLabel.Text = Math.Round(RightValue).ToString();
        }
    }
}
