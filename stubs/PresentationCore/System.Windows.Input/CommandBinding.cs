// Stand-in for WPF's binding of a command to its handler (PresentationCore; Mono has no WPF), for the tests' output only:
// the command and the handler that runs it.
namespace System.Windows.Input
{
  public class CommandBinding
  {
    public CommandBinding(ICommand command, ExecutedRoutedEventHandler executed)
    {
      Command = command;
      Executed += executed;
    }

    public ICommand Command { get; set; }

    public event ExecutedRoutedEventHandler Executed;
  }
}
