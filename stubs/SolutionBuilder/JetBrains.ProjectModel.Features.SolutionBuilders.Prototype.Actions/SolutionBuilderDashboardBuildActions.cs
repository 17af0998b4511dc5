// Stand-in for the platform's action group of the build actions on the solution builder's dashboard.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions
{
  [ActionGroup("SolutionBuilderDashboardActions.BuildActions", ActionGroupInsertStyles.Embedded)]
  public class SolutionBuilderDashboardBuildActions : IAction
  {
  }
}
