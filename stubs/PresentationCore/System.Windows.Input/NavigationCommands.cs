// Stand-in for WPF's commands of navigation (PresentationCore; test-only WPF under Mono): the zoom commands that 029's
// canvas binds.
namespace System.Windows.Input
{
  public static class NavigationCommands
  {
    public static RoutedUICommand IncreaseZoom { get; } = new RoutedUICommand("Increase Zoom", nameof(IncreaseZoom), typeof(NavigationCommands));

    public static RoutedUICommand DecreaseZoom { get; } = new RoutedUICommand("Decrease Zoom", nameof(DecreaseZoom), typeof(NavigationCommands));

    public static RoutedUICommand Zoom { get; } = new RoutedUICommand("Zoom", nameof(Zoom), typeof(NavigationCommands));
  }
}
