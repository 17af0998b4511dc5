// Stand-in for the platform's action group of switching the builder's mode.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions
{
  [ActionGroup("SolutionBuilderDashboardActions.SwitchBuildMode", ActionGroupInsertStyles.Embedded)]
  public class SolutionBuilderSwitchBuildModeActions : IAction
  {
  }
}
