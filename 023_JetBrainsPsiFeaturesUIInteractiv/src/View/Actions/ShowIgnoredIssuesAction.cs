/*
 * Checkable toggle for whether the errors view shows ignored issues. It serves two tree
 * implementations and picks one by whether NEW_TREE_DATA_CONSTANT is present in the data context.
 * Update and Execute test that constant in opposite senses but choose the same branch. Each Update
 * branch copies the view's current ShowIgnoredIssues into the check state and enables the action
 * only when analysis is enabled for the solution. Each Execute branch inverts that flag.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Diagnostics;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
  [Action("ErrorsView.ShowIgnoredIssues", typeof(Strings), nameof(Strings.ShowIgnoredErrorsActionText),
      Icon = typeof(SolutionAnalysisThemedIcons.ShowIgnoredErrors), Id = 298)]
  public class ShowIgnoredIssuesAction : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      // A missing new-tree constant routes to the old ErrorsViewControl path; any non-null value
      // routes to the presenter-context path.
      if (context.GetData(SweaTreeDescriptor.NEW_TREE_DATA_CONSTANT) == null)
        return UpdateForOldTree(context, presentation);
      return UpdateForNewTree(context, presentation);
    }

    public void Execute(IDataContext context)
    {
      if (context.GetData(SweaTreeDescriptor.NEW_TREE_DATA_CONSTANT) != null)
      {
        ExecuteForNewTree(context);
        return;
      }

      ExecuteForOldTree(context);
    }

    private static bool UpdateForOldTree(IDataContext context, CheckedActionPresentation presentation)
    {
      var control = context.GetData(ErrorsViewControl.CONTROL_DATA_CONSTANT);
      if (control == null)
        return false;

      // The check state is set before the solution lookup, so it still reflects the view even when
      // the method then returns false.
      presentation.Checked = control.ShowIgnoredIssues;
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;

      var settingsStore = Shell.Instance.GetComponent<ISettingsStore>();
      // Reads AnalysisEnabled in the solution's settings context; any value other than
      // AnalysisScope.Enabled disables the action.
      return settingsStore.GetValue(solution.ToDataContext(), HighlightingSettingsAccessor.AnalysisEnabled) == AnalysisScope.Enabled;
    }

    private static void ExecuteForOldTree(IDataContext context)
    {
      // Throws with this message if no control is present, relying on Update having already found
      // one.
      var control = context.GetData(ErrorsViewControl.CONTROL_DATA_CONSTANT).NotNull("Condition (control != null) is false");
      control.ShowIgnoredIssues = !control.ShowIgnoredIssues;
    }

    private static bool UpdateForNewTree(IDataContext context, CheckedActionPresentation presentation)
    {
      // The new tree keeps the ShowIgnoredIssues flag on a mutable presenter context rather than
      // on a control.
      var errorsTreePresenterContext = context.GetData(SweaTreeDescriptor.MUTABLE_ERRORS_TREE_PRESENTER_CONTEXT);
      if (errorsTreePresenterContext == null)
        return false;

      presentation.Checked = errorsTreePresenterContext.ShowIgnoredIssues;
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;

      var settingsStore = Shell.Instance.GetComponent<ISettingsStore>();
      return settingsStore.GetValue(solution.ToDataContext(), HighlightingSettingsAccessor.AnalysisEnabled) == AnalysisScope.Enabled;
    }

    private static void ExecuteForNewTree(IDataContext context)
    {
      // NotNull throws if the presenter context is missing; Update returns false in that case, so
      // this is only reached when it exists.
      var errorsTreePresenterContext = context.GetData(SweaTreeDescriptor.MUTABLE_ERRORS_TREE_PRESENTER_CONTEXT).NotNull();
      errorsTreePresenterContext.ShowIgnoredIssues = !errorsTreePresenterContext.ShowIgnoredIssues;
    }
  }
}
