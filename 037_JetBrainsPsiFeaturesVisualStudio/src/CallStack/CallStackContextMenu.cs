/*
 * Declares the call stack context menu as an action; its ContextMenuId is the ID that
 * CallStackBrowserDescriptor returns for its context menu.
 */
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Controls.BulbMenu;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation.Actions;
using JetBrains.MelbeTra.Feature.Services.resources;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public class CallStackContextMenu : IAction
  {
    public const string ContextMenuId = "CallStackDescriptor.ContextMenu";

    public CallStackContextMenu(OccurrenceBrowserContextMenuActionGroup occurrenceBrowserContextMenu)
    {
    }
  }
}
