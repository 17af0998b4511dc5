// Stand-in for WPF's command manager (PresentationCore; test-only WPF under Mono): the undo engine asks it to have the
// commands' states queried again after each change; with no routing of input here, no command listens. It keeps the
// command bindings of each class of element.
using System.Collections.Generic;

namespace System.Windows.Input
{
  public static class CommandManager
  {
    private static readonly List<(Type Type, CommandBinding Binding)> ourClassBindings = new List<(Type, CommandBinding)>();

    public static void RegisterClassCommandBinding(Type type, CommandBinding commandBinding)
    {
      if (type == null)
        throw new ArgumentNullException(nameof(type));
      if (commandBinding == null)
        throw new ArgumentNullException(nameof(commandBinding));
      lock (ourClassBindings)
        ourClassBindings.Add((type, commandBinding));
    }

    public static void InvalidateRequerySuggested()
    {
    }
  }
}
