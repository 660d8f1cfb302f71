using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BridgeVarGen.UI.Shared.Controls
{
    /// <summary>
    /// A captioned input: the caption (LabelText) on the left, a TextBox kept in step with Text on
    /// the right. TextBoxName names the inner TextBox with the key of the matching canvas label.
    /// Each keystroke goes to Text; a value that comes back as the same number as the typed text
    /// ("2" for "2,", "2.5" for "2,50") leaves the typed text alone, so a decimal can be typed
    /// while the binding updates on every change.
    /// </summary>
    public class InputUnitText : UserControl
    {
        public static readonly DependencyProperty LabelTextProperty =
            DependencyProperty.Register(nameof(LabelText), typeof(string), typeof(InputUnitText), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(InputUnitText),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((InputUnitText)d).ShowText((string)e.NewValue)));

        public static readonly DependencyProperty TextBoxNameProperty =
            DependencyProperty.Register(nameof(TextBoxName), typeof(string), typeof(InputUnitText),
                new PropertyMetadata(string.Empty, (d, e) => ((InputUnitText)d).textBox.Name = (string)e.NewValue ?? string.Empty));

        public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string TextBoxName { get => (string)GetValue(TextBoxNameProperty); set => SetValue(TextBoxNameProperty, value); }

        private readonly TextBox textBox = new TextBox { Width = 50, VerticalContentAlignment = VerticalAlignment.Center };

        public InputUnitText()
        {
            var caption = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(0, 0, 5, 0) };
            caption.SetBinding(TextBlock.TextProperty, new Binding(nameof(LabelText)) { Source = this });
            textBox.TextChanged += (s, e) => Text = textBox.Text;

            var panel = new DockPanel { LastChildFill = true };
            DockPanel.SetDock(textBox, Dock.Right);
            panel.Children.Add(textBox);
            panel.Children.Add(caption);
            Content = panel;
        }

        private void ShowText(string text)
        {
            if (!(TryParse(text, out double value) && TryParse(textBox.Text, out double typed) && value == typed))
                textBox.Text = text;
        }

        private static bool TryParse(string text, out double value)
            => double.TryParse(text?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
