// Stand-in for WPF's application commands (PresentationCore; Mono has no WPF), for the tests' output only: help's.
namespace System.Windows.Input
{
  public static class ApplicationCommands
  {
    public static RoutedUICommand Help { get; } = new RoutedUICommand("Help", "Help", typeof(ApplicationCommands));
  }
}
