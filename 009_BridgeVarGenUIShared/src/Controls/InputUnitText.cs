using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BridgeVarGen.UI.Shared.Controls
{
    /// <summary>
    /// A captioned input: the caption (LabelText) on the left, a TextBox bound two-way to Text on the
    /// right. TextBoxName names the inner TextBox with the key of the matching canvas label.
    /// The typed text goes to Text when the TextBox loses focus (Enter moves it on), as a canvas
    /// label's does, so a decimal such as "2,5" is typed whole before it is converted and checked.
    /// </summary>
    public class InputUnitText : UserControl
    {
        public static readonly DependencyProperty LabelTextProperty =
            DependencyProperty.Register(nameof(LabelText), typeof(string), typeof(InputUnitText), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(InputUnitText),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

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
            textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(Text)) { Source = this, Mode = BindingMode.TwoWay });

            var panel = new DockPanel { LastChildFill = true };
            DockPanel.SetDock(textBox, Dock.Right);
            panel.Children.Add(textBox);
            panel.Children.Add(caption);
            Content = panel;
        }
    }
}
