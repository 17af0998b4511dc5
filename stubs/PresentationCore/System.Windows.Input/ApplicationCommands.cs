// Stand-in for WPF's application commands (PresentationCore; Mono has no WPF), for the tests' output only: help's, and
// the clipboard, undo, file and print commands that 029's canvas and graph control bind, each its own named command.
namespace System.Windows.Input
{
  public static class ApplicationCommands
  {
    public static RoutedUICommand Help { get; } = new RoutedUICommand("Help", "Help", typeof(ApplicationCommands));
    public static RoutedUICommand Cut { get; } = Create(nameof(Cut));
    public static RoutedUICommand Copy { get; } = Create(nameof(Copy));
    public static RoutedUICommand Paste { get; } = Create(nameof(Paste));
    public static RoutedUICommand Delete { get; } = Create(nameof(Delete));
    public static RoutedUICommand SelectAll { get; } = Create(nameof(SelectAll));
    public static RoutedUICommand Undo { get; } = Create(nameof(Undo));
    public static RoutedUICommand Redo { get; } = Create(nameof(Redo));
    public static RoutedUICommand Open { get; } = Create(nameof(Open));
    public static RoutedUICommand Save { get; } = Create(nameof(Save));
    public static RoutedUICommand SaveAs { get; } = Create(nameof(SaveAs));
    public static RoutedUICommand Print { get; } = Create(nameof(Print));
    public static RoutedUICommand PrintPreview { get; } = Create(nameof(PrintPreview));
    public static RoutedUICommand Stop { get; } = Create(nameof(Stop));

    private static RoutedUICommand Create(string name) => new RoutedUICommand(name, name, typeof(ApplicationCommands));
  }
}
