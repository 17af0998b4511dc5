// Stand-in for the platform's command sink: a view model adds a handler per command, with the test of the command's
// parameter that says whether the handler takes it.
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace JetBrains.Application.UI.Utils.ViewModelUtil
{
  public class CommandSink : ICommandSink
  {
    private readonly Dictionary<ICommand, Tuple<Action<object>, Predicate<object>>> myHandlers = new Dictionary<ICommand, Tuple<Action<object>, Predicate<object>>>();

    public void AddHandler(ICommand command, Action<object> execute, Predicate<object> canExecute)
    {
      myHandlers[command] = Tuple.Create(execute, canExecute);
    }

    public bool CanExecuteCommand(ICommand command, object parameter, out bool handled)
    {
      handled = myHandlers.TryGetValue(command, out var handler);
      return handled && handler.Item2(parameter);
    }

    public void ExecuteCommand(ICommand command, object parameter, out bool handled)
    {
      handled = myHandlers.TryGetValue(command, out var handler) && handler.Item2(parameter);
      if (handled)
        handler.Item1(parameter);
    }
  }
}
