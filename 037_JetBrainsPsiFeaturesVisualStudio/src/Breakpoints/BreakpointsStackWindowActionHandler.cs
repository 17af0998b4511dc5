/*
 * Registers a menu action, placed last in the Windows menu, that opens the breakpoints tool window
 * through the generic activate-tool-window base handler. The action is offered only while a
 * solution is open.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.UI.ThemedIcons;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints
{
  [Action(typeof(Strings), "BreakpointsActionText", Icon = typeof(VsDebuggerThemedIcons.BreakpointEnabled))]
  public class BreakpointsStackWindowActionHandler : ActivateToolWindowActionHandler<BreakpointsWindowDescriptor>, IInsertLast<WindowsMenu>
  {
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Returns false when the data context has no solution, which disables the action. The
      // override neither calls nextUpdate nor the base Update, so this check is the whole
      // availability rule.
      return context.GetData(ProjectModelDataConstants.SOLUTION) != null;
    }
  }
}
