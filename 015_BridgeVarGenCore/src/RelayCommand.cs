/*
 * Two ICommand implementations that wrap delegates so that a WPF binding can call view-model
 * methods. The plain version ignores the command parameter. The generic version passes the
 * parameter on when it is of type T and uses a stored default otherwise. With no predicate given,
 * both report that they can always execute.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

public class RelayCommand : ICommand
{
    private readonly Action _execute;
    private readonly Func<bool> _canExecute;

    public RelayCommand(Action execute, Func<bool> canExecute = null)
    {
        _execute = execute;
        _canExecute = canExecute;
    }

    /// <summary>
    /// Nothing in this class raises this event, so CanExecute is only queried again when something
    /// outside the command prompts it.
    /// </summary>
    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter) => _canExecute?.Invoke() ?? true;
    public void Execute(object parameter) => _execute.Invoke();
}




public class RelayCommand<T> : ICommand
{
    private readonly Action<T> _execute;
    private readonly Func<T, bool> _canExecute;
    private readonly T _defaultValue;

    // Konstruktor z parametrem i opcjonalną walidacją
    public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null, T defaultValue = default)
    {
        _execute = execute;
        _canExecute = canExecute;
        _defaultValue = defaultValue;
    }

    public event EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter)
    {
        // A parameter that is null or of another type falls back to _defaultValue, since the "is
        // T" pattern fails for null. For example, a RelayCommand<int> receiving the string "5"
        // evaluates with its default value.
        T param = parameter is T p ? p : _defaultValue;
        return _canExecute?.Invoke(param) ?? true;
    }

    public void Execute(object parameter)
    {
        // Ustaw parametr na domyślną wartość, jeśli parameter jest null lub niewłaściwego typu
        T param = parameter is T p ? p : _defaultValue;
        _execute.Invoke(param);

    }
}
