/*
 * Gives the solution builder toolbar one entry, inserted last into
 * SolutionBuilderDashboardBuildActions, that starts a build when none is running and cancels one
 * that is. Update picks the icon, text and return value from the solution's BuildIsRunning flags
 * and the builder's readiness. Execute reads the same flags again and dispatches either to
 * IBuildCommandInvoker, for the default builder, or to BuildRunnerComponent and
 * ISolutionBuilder.Abort otherwise. Both methods look up their services from the data context on
 * each call and keep no state between calls.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Interaction;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions {
  public class BuildTargetsActionsGroupRunOrCancel : IExecutableAction, IInsertLast<SolutionBuilderDashboardBuildActions> {
    /// <summary>
    /// The constructor takes the Rs build, rebuild and clean actions as parameters and keeps none
    /// of them, and the class has no fields.
    /// </summary>
    public BuildTargetsActionsGroupRunOrCancel(
        SolBuilderBuildActionsBuildRs solutionBuilderPrototypeBuildAction,
        SolBuilderBuildActionsReBuildRs solutionBuilderPrototypeRebuildAction,
        SolBuilderBuildActionsCleanRs solutionBuilderPrototypeCleanAction) { }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      // With no open solution the entry is hidden outright. The later early exits only return
      // false and leave visibility as it was.
      if (solution == null) {
        presentation.Visible = false;
        return false;
      }

      var solutionBuilder = context.TryGetComponent<ISolutionBuilder>();
      if (solutionBuilder == null || !solutionBuilder.IsReady.Value) {
        return false;
      }

      if (!solutionBuilder.IsReady.Value) {
        return false;
      }      

      var buildIsRunning = solution.GetComponent<BuildIsRunning>();      

      // There are three outcomes. Running and cancelling shows Cancel and returns false, running
      // alone shows Cancel and returns true, and idle shows Build and returns true.
      if (buildIsRunning.BuildIsRunnning.Value) {
        if (buildIsRunning.BuildIsCancelling.Value) {
          presentation.Image = SolBuilderDuoThemedIcons.SolBuilderDuoCancel.Id;
          presentation.Text = Strings.Cancel_Text;
          presentation.Visible = true;

          return false;
        }

        presentation.Image = SolBuilderDuoThemedIcons.SolBuilderDuoCancel.Id;
        presentation.Text = Strings.Cancel_Text;
        presentation.Visible = true;
      } else {
        presentation.Image = SolBuilderDuoThemedIcons.SolBuilderDuoBuild.Id;
        presentation.Text = Strings.Build_Text;
        presentation.Visible = true;
      }
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute) {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;

      var buildIsRunning = solution.GetComponent<BuildIsRunning>();
      var solutionBuilder = context.GetComponent<ISolutionBuilder>();

      // The choice reads BuildIsRunning at click time, so the same click starts a build when idle
      // and cancels one when running.
      if (solutionBuilder.IsDefault()) {
        var buildCommandInvoker = solution.TryGetComponent<IBuildCommandInvoker>();
        if (buildCommandInvoker != null) {
          if (!buildIsRunning.BuildIsRunnning.Value) {
            buildCommandInvoker.InvokeBuildCommand();
          } else {
            buildCommandInvoker.InvokeCancelCommand();
          }
        }
      } else {
        // A non-default builder starts through BuildRunnerComponent with the build descriptor and
        // a null project list, and stops through Abort on the builder itself.
        var buildRunnerComponent = context.GetComponent<BuildRunnerComponent>();
        if (!buildIsRunning.BuildIsRunnning.Value) {
          buildRunnerComponent.ExecuteBuildAction(SolBuilderBuildActions.BuildActionDesc, null);
        } else {
          solutionBuilder.Abort();
        }
      }
    }
  }
}
