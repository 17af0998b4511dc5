// Stand-in for WPF's binding of a command to its handler (PresentationCore; Mono has no WPF), for the tests' output only:
// the command, the handler that runs it and the one that tells whether it can run.
namespace System.Windows.Input
{
  public class CommandBinding
  {
    public CommandBinding(ICommand command)
    {
      Command = command;
    }

    public CommandBinding(ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute) : this(command, executed)
    {
      CanExecute += canExecute;
    }

    public CommandBinding(ICommand command, ExecutedRoutedEventHandler executed)
    {
      Command = command;
      Executed += executed;
    }

    public ICommand Command { get; set; }

    public event ExecutedRoutedEventHandler Executed;

    public event CanExecuteRoutedEventHandler CanExecute;
  }
}
