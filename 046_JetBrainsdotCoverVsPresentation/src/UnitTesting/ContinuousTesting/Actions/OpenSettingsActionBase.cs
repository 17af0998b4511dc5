/*
 * Base for actions that open the options dialog at a page chosen by each subclass. The action is
 * enabled only while a solution is open, and the dialog is opened through a queue rather than
 * inline.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Options.OptionsDialog;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Actions
{
  public abstract class OpenSettingsActionBase : IExecutableAction, INeedMainThreadToUpdateAction
  {
    protected abstract string OptionsPageId { get; }

    #region IExecutableAction Implementation
    /// <summary>
    /// Returns true, enabling the action, only when the data context carries a solution; the
    /// presentation is left as it is.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      return solution != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null) return;

      var shellLocks = solution.GetComponent<IShellLocks>();
      var optionsManager = solution.GetComponent<OptionsManager>();

      // Opening goes through the reentrancy guard's queue, so the dialog is shown later in a
      // guarded context instead of inside this action's own execution.
      shellLocks.ReentrancyGuard.Queue("OpenSettingsAction", () => optionsManager.BeginShowOptions(OptionsPageId));
    }
    #endregion
  }
}
