// Stand-in for WPF's command manager (PresentationCore; test-only WPF under Mono): the undo engine asks it to have the
// commands' states queried again after each change; with no routing of input here, no command listens.
namespace System.Windows.Input
{
  public static class CommandManager
  {
    public static void InvalidateRequerySuggested()
    {
    }
  }
}
