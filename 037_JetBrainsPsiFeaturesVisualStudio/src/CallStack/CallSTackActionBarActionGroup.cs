/*
 * Declares the call-stack action bar group as an action whose constructor receives the tree
 * browser's previous, next, preview-toggle and export actions, and exposes the action bar's
 * identifier string.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.TreeBrowser;
// MelbeTra disable UnusedMember.Global
// MelbeTra disable UnusedAutoPropertyAccessor.Global

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public class CallSTackActionBarActionGroup : IAction
  {
    /// <summary>
    /// Identifier string of the call-stack action bar.
    /// </summary>
    public const string CallStackActionbar = "CallStack.ActionBar";

    public CallSTackActionBarActionGroup(
      TreeModelBrowserPreviousAction treeModelBrowserPreviousAction, 
      TreeModelBrowserNextAction treeModelBrowserNextAction, 
      TogglePreviewAction togglePreviewAction, 
      TreeModelBrowserExportGroup exportTreeViewAction
      )
    {
    }
  }
}
