// Stand-in for the platform's action group of the solution builder's dashboard.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions
{
  [ActionGroup("SolutionBuilderDashboardActions.ActionBar", ActionGroupInsertStyles.Embedded)]
  public class SolutionBuilderDashboardActions : IAction
  {
  }
}
