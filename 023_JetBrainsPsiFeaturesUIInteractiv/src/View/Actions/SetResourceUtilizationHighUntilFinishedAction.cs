/*
 * Toggles the "high resource utilization until finished" option of solution analysis from a menu.
 * Update shows the action only when a solution and its SolutionAnalysisConfiguration component can
 * be found, and marks it with a check icon while the option is on. Execute sets utilization to
 * High and flips the option.
 */
using JetBrains.Application.Settings;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Util;
using JetBrains.IDE;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Application.DataContext;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
  [Action(typeof(Strings), nameof(Strings.HighUntilFinishedActionText))]
  public class SetResourceUtilizationHighUntilFinishedAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      // With no solution in the data context, the action is reported as unavailable.
      if (solution is null) return false;

      var component = solution.TryGetComponent<SolutionAnalysisConfiguration>();
      // TryGetComponent is used here so a solution without this component disables the action
      // instead of throwing.
      if (component is null) return false;

      var enabled = component.ResourcesUtilizationHighEnabledUntilFinished.Value;
      presentation.Text = Strings.HighUntilFinishedActionText;
      // A null image clears the check mark when the option is off.
      presentation.Image = enabled ? CommonThemedIcons.MenuItemCheck.Id : null;
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Relies on Update having succeeded: NotNull throws if the solution is missing, and
      // GetComponent is used without a null check.
      var component = context.GetData(ProjectModelDataConstants.SOLUTION).NotNull()
        .GetComponent<SolutionAnalysisConfiguration>();

      // Set "largest portion of pie" utilization to "High"
      component.ResourcesUtilization.Value = SolutionAnalysisResourcesUtilization.High;
      // Each run flips the flag (off becomes on, on becomes off), but utilization is set to High
      // both times, so turning the flag off still leaves utilization at High.
      var highUntilFinished = component.ResourcesUtilizationHighEnabledUntilFinished;
      highUntilFinished.Value = !highUntilFinished.Value;
    }
  }
}
