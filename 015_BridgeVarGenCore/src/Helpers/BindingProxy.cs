using System.Windows;

namespace BridgeVarGen.Core.Helpers
{
    /// <summary>
    /// Carries a DataContext into resources (which do not inherit it): declared as a resource with
    /// Data="{Binding}" and read through Source={StaticResource ...}, Path=Data.X.
    /// </summary>
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register(nameof(Data), typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        protected override Freezable CreateInstanceCore() => new BindingProxy();
    }
}
