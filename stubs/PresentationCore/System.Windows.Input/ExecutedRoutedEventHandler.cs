// Stand-in for WPF's handler of a command run (PresentationCore; Mono has no WPF), for the tests' output only.
namespace System.Windows.Input
{
  public delegate void ExecutedRoutedEventHandler(object sender, ExecutedRoutedEventArgs e);
}
