// Stand-in for the platform's command of a view model: runs the action it is given, when the condition (if any)
// allows; RaiseCanExecuteChanged tells the view to ask again.
using System;
using System.Windows.Input;

namespace JetBrains.Application.UI.Commands
{
  public class DelegateCommand : ICommand
  {
    private readonly Action myExecute;
    private readonly Func<bool> myCanExecute;

    public DelegateCommand(Action execute, Func<bool> canExecute = null)
    {
      myExecute = execute ?? throw new ArgumentNullException(nameof(execute));
      myCanExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter) => myCanExecute == null || myCanExecute();

    public void Execute(object parameter)
    {
      if (CanExecute(parameter))
        myExecute();
    }

    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
  }
}
