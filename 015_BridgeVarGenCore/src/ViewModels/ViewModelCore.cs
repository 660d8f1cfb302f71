/*
 * Base class for view models. It raises PropertyChanged, and the compiler fills in the name of the
 * calling member as the property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BridgeVarGen.Core.ViewModels;
public abstract class ViewModelCore : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;
    protected void NotifyChange([CallerMemberName] string name = "") =>
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    /// <summary>
    /// Returns false and raises nothing when Equals finds the values equal; for example, setting 5
    /// over 5 leaves the field untouched. Otherwise it stores the value, notifies and returns true.
    /// </summary>
    protected bool SetProperty<T>(
        ref T field,
        T value,
        [CallerMemberName] string propertyName = "")
    {
        if (Equals(field, value))
            return false;

        field = value;
        NotifyChange(propertyName);
        return true;
    }
}
