/*
 * Serves as the base for actions that stand aside while a non-default solution builder is building
 * or cancelling. In every other case ShouldFallBack hands the command to its fallback, and during
 * a build the false Update and empty Execute leave the action doing nothing.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions {
  public abstract class DisabledOnBuildingAction : IExecutableAction, IActionWithFallback {
    public bool ShouldFallBack(IDataContext context) {
      var sol = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (sol == null)
        return true;

      var solutionBuilder = sol.GetComponent<ISolutionBuilder>();
      if (solutionBuilder.IsDefault())
        return true;

      var buildIsRunning = sol.GetComponent<BuildIsRunning>();
      // Fallback is declined only when a solution is open, its builder is not the default one, and
      // at least one BuildIsRunning flag is set.
      if (!buildIsRunning.BuildIsCancelling.Value && !buildIsRunning.BuildIsRunnning.Value)
        return true;

      return false;
    }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute) {
    }
  }
}
