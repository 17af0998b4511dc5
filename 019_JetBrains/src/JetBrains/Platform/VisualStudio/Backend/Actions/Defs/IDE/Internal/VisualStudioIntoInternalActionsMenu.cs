/*
 * Declares an action type inserted last in VisualStudioInternalGroup whose only member is a
 * constructor that takes eleven action instances, covering Visual Studio command, shortcut,
 * key-binding, command-bar and action-manager dumps plus two action-map updates. The constructor
 * body is empty and keeps none of its arguments, so the parameter list is the type's whole
 * content.
 */
using JetBrains.IDE;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.DebugActions;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;
using JetBrains.Application.UI.ActionsRevised;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal
{
  public class VisualStudioIntoInternalActionsMenu : IAction, IInsertLast<VisualStudioInternalGroup>
  {
    public VisualStudioIntoInternalActionsMenu(DumpAllVsCommandsAction dumpAllVsCommandsAction, DumpVsAndMelbeTraShortcutsAction dumpVsAndMelbeTraShortcutsAction, DumpVskFileAction dumpVskFileAction, 
      DumpCommandBindingsAction dumpCommandBindingsAction, DumpCommandBarsAction dumpCommandBarsAction, DumpActiveShortcutsAction dumpActiveShortcuts,
      DumpOverriddenVsCommands dumpOverriddenVsCommands, DumpConflictingActionsAction dumpConflictingActionsAction, DumpActionManagerSettings dumpActionManagerSettings,
      UpdateMultiIdeActionMapWithVsShortcuts updateMultiIdeActionMapWithVsShortcuts, UpdateMultiIdeActionMapWithMelbeTraShortcuts updateMultiIdeActionMapWithMelbeTraShortcuts)
    {
    }
    
  }
}
