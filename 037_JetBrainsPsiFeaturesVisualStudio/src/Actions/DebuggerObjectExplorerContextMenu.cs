/*
 * Context menu action for the debugger object explorer, identified by a fixed ID string.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  public class DebuggerObjectExplorerContextMenu : IAction
  {
    public const string ID = "DebuggerObjectExplorer.ContextMenu";

    /// <summary>
    /// The parameters are split into groups by four separators: the three copy actions, then the
    /// editing and display toggles, then add-to-watch and object ID, then the custom visualizer,
    /// and last the actions that enable and disable implicit function evaluation. The body keeps
    /// none of them.
    /// </summary>
    public DebuggerObjectExplorerContextMenu(DebugPropertyCopyAction copyAction,
      DebugPropertyCopyExpressionAction copyExpressionAction, DebugPropertyCopyValueAction copyValueAction,
      Separator separator1, DebugPropertyEditValueAction editValueAction,
      DebugPropertyHexadecimalPropertyAction debugPropertyHexadecimalPropertyAction,
      DebugPropertyHighlightAction debugPropertyHighlightAction,
      DebugPropertyPurePropertyAction debugPropertyPurePropertyAction,
      Separator separator2, DebugPropertyAddToVSWatchAction debugPropertyAddToWatchAction,
      DebugPropertyCreateObjectIdAction debugPropertyCreateObjectIdAction, Separator separator3,
      DebugPropertyCustomVisualizer customVisualizer,
      Separator separator4,
      DebugPropertyEnableImplicitFunctionEvaluationAction debugPropertyEnableImplicitFunctionEvaluationAction,
      DebugPropertyDisableImplicitFunctionEvaluationAction debugPropertyDisableImplicitFunctionEvaluationAction)
    {
    }
  }
}
