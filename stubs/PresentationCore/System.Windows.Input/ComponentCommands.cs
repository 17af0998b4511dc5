// Stand-in for WPF's commands of a component (PresentationCore; test-only WPF under Mono): the ones that 029's canvas
// and its input modes bind, each its own named command.
namespace System.Windows.Input
{
  public static class ComponentCommands
  {
    public static RoutedUICommand ScrollPageDown { get; } = Create(nameof(ScrollPageDown));
    public static RoutedUICommand ScrollPageUp { get; } = Create(nameof(ScrollPageUp));
    public static RoutedUICommand ScrollPageLeft { get; } = Create(nameof(ScrollPageLeft));
    public static RoutedUICommand ScrollPageRight { get; } = Create(nameof(ScrollPageRight));
    public static RoutedUICommand MoveDown { get; } = Create(nameof(MoveDown));
    public static RoutedUICommand MoveUp { get; } = Create(nameof(MoveUp));
    public static RoutedUICommand MoveLeft { get; } = Create(nameof(MoveLeft));
    public static RoutedUICommand MoveRight { get; } = Create(nameof(MoveRight));
    public static RoutedUICommand MoveToPageDown { get; } = Create(nameof(MoveToPageDown));
    public static RoutedUICommand MoveToPageUp { get; } = Create(nameof(MoveToPageUp));
    public static RoutedUICommand MoveFocusBack { get; } = Create(nameof(MoveFocusBack));
    public static RoutedUICommand MoveFocusForward { get; } = Create(nameof(MoveFocusForward));
    public static RoutedUICommand MoveFocusDown { get; } = Create(nameof(MoveFocusDown));
    public static RoutedUICommand MoveFocusUp { get; } = Create(nameof(MoveFocusUp));
    public static RoutedUICommand MoveFocusPageDown { get; } = Create(nameof(MoveFocusPageDown));
    public static RoutedUICommand MoveFocusPageUp { get; } = Create(nameof(MoveFocusPageUp));
    public static RoutedUICommand ExtendSelectionDown { get; } = Create(nameof(ExtendSelectionDown));
    public static RoutedUICommand ExtendSelectionUp { get; } = Create(nameof(ExtendSelectionUp));
    public static RoutedUICommand ExtendSelectionLeft { get; } = Create(nameof(ExtendSelectionLeft));
    public static RoutedUICommand ExtendSelectionRight { get; } = Create(nameof(ExtendSelectionRight));
    public static RoutedUICommand SelectToPageDown { get; } = Create(nameof(SelectToPageDown));
    public static RoutedUICommand SelectToPageUp { get; } = Create(nameof(SelectToPageUp));

    private static RoutedUICommand Create(string name) => new RoutedUICommand(name, name, typeof(ComponentCommands));
  }
}
