// Stand-in for WPF's command manager (PresentationCore; test-only WPF under Mono): the undo engine asks it to have the
// commands' states queried again after each change; with no routing of input here, no command listens, and a class's
// command bindings are taken and not kept.
namespace System.Windows.Input
{
  public static class CommandManager
  {
    public static void RegisterClassCommandBinding(Type type, CommandBinding commandBinding)
    {
      if (type == null)
        throw new ArgumentNullException(nameof(type));
      if (commandBinding == null)
        throw new ArgumentNullException(nameof(commandBinding));
    }

    public static void InvalidateRequerySuggested()
    {
    }
  }
}
