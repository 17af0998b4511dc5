// Stand-in for the platform's command of a view model that runs the action with the parameter it is given, when the condition (if any) allows.
using System;
namespace JetBrains.Application.UI.Commands
{
  public class DelegateCommand<T> : ICommand<T>
  {
    private readonly Action<T> myExecute;
    private readonly Func<T, bool> myCanExecute;

    public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
    {
      myExecute = execute ?? throw new ArgumentNullException(nameof(execute));
      myCanExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter) => myCanExecute == null || myCanExecute((T) parameter);

    public void Execute(object parameter)
    {
      if (CanExecute(parameter))
        myExecute((T) parameter);
    }

    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
  }
}
