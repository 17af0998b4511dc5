// Stand-in for WPF's arguments of the question whether a command can run (PresentationCore; test-only WPF under Mono):
// the command, its parameter and the answer of the handler.
namespace System.Windows.Input
{
  public sealed class CanExecuteRoutedEventArgs : RoutedEventArgs
  {
    internal CanExecuteRoutedEventArgs(ICommand command, object parameter)
    {
      Command = command;
      Parameter = parameter;
    }

    public ICommand Command { get; }

    public object Parameter { get; }

    public bool CanExecute { get; set; }
  }
}
