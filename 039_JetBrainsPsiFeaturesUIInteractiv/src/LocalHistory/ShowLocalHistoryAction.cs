/*
 * An internal action, inserted first in the internal tools menu, that activates the local history
 * tool window through its base handler.
 */
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.IDE.Internal;
using JetBrains.ProjectModel.DataContext;

// MelbeTra disable once CheckNamespace
namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [Action("Local History", Id = 6027)]
  [InternalAction]
  public class ShowLocalHistoryAction : ActivateToolWindowActionHandler<UI.LocalHistoryToolWindowDescriptor2>, IInsertFirst<InternalToolsMenu>
  {
    /// <summary>
    /// Returns true only when the data context holds a solution.
    /// </summary>
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      return solution != null;
    }
  }
}
