// Stand-in for WPF's handler of the question whether a command can run (PresentationCore; test-only WPF under Mono).
namespace System.Windows.Input
{
  public delegate void CanExecuteRoutedEventHandler(object sender, CanExecuteRoutedEventArgs e);
}
