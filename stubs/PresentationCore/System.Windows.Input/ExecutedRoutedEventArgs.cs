// Stand-in for WPF's arguments of a command run (PresentationCore; Mono has no WPF), for the tests' output only.
namespace System.Windows.Input
{
  public sealed class ExecutedRoutedEventArgs : RoutedEventArgs
  {
    public ICommand Command { get; internal set; }

    public object Parameter { get; internal set; }
  }
}
