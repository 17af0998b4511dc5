// Stand-in for the platform's receiver of a view's commands: a view model that says whether it takes a command and
// runs it.
using System.Windows.Input;

namespace JetBrains.Application.UI.Utils.ViewModelUtil
{
  public interface ICommandSink
  {
    bool CanExecuteCommand(ICommand command, object parameter, out bool handled);

    void ExecuteCommand(ICommand command, object parameter, out bool handled);
  }
}
