/*
 * Declares the breakpoints context menu as an action, identified by ContextMenuId. Its constructor
 * takes the occurrence-browser context menu group, a separator and the enable, disable and delete
 * breakpoint actions, and stores none of them.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation.Actions;
using JetBrains.MelbeTra.Feature.Services.resources;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Navigation
{
  public class BreakpointsContextMenu : IAction
  {
    public const string ContextMenuId = "BreakpointsDescriptor.ContextMenu";

    public BreakpointsContextMenu(OccurrenceBrowserContextMenuActionGroup occurrenceBrowserContextMenu,
      Separator sep, EnableBreakpointAction enableBreakpointAction,
      DisableBreakpointAction disableBreakpointAction, DeleteBreakpointAction deleteBreakpoint)
    {
    }
  }
}
