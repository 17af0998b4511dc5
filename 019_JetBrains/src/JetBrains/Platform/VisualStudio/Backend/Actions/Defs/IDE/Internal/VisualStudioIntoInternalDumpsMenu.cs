/*
 * Declares an action type inserted last in InternalDumpMenu whose only member is a constructor
 * taking three dump actions, for project file types, the profile settings tree and tool window
 * state, and keeping none of them.
 */
using JetBrains.IDE;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.DebugActions;
using JetBrains.Application.UI.ActionsRevised;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal
{
  public class VisualStudioIntoInternalDumpsMenu : IAction, IInsertLast<InternalDumpMenu>
  {
    public VisualStudioIntoInternalDumpsMenu(DumpProjectFileTypes dumpProjectFileTypes, DumpProfileSettingsTree dumpProfileSettingsTree, DumpToolWindowStateActionHandler dumpToolWindowStateActionHandler)
    {
    }
  }
}
