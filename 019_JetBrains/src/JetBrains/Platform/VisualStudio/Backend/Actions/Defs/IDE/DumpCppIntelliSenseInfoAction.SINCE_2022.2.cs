/*
 * Writes C++ IntelliSense information through Dumper.DumpToNotepad. Update enables the action only
 * while a CppIntelliSenseInfoProvider can be resolved from the context, and Execute resolves that
 * provider and lets it write into the dump writer.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.SinceVs15;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE;

[Action("Dump C++ IntelliSense info")]
public class DumpCppIntelliSenseInfoAction : IExecutableAction
{
  public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
  {
    return context.TryGetComponent<CppIntelliSenseInfoProvider>() != null;
  }

  public void Execute(IDataContext context, DelegateExecute nextExecute)
  {
    // GetComponent rather than TryGetComponent, because Update has already required the provider
    // to be present.
    var dumper = context.GetComponent<CppIntelliSenseInfoProvider>();
    Dumper.DumpToNotepad(writer => dumper.DumpIntelliSenseInfo(writer));
  }
}
