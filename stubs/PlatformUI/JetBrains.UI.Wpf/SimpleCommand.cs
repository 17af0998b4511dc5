// Stand-in for the platform's plain WPF command: an action, run when the command is executed, and whether it can be.
using System;
using System.Windows.Input;

namespace JetBrains.UI.Wpf
{
  public class SimpleCommand : ICommand
  {
    private readonly Action myAction;
    private readonly bool myCanExecute;

    public SimpleCommand(Action action, bool canExecute)
    {
      myAction = action;
      myCanExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged
    {
      add { }
      remove { }
    }

    public bool CanExecute(object parameter) => myCanExecute;

    public void Execute(object parameter) => myAction();
  }
}
