/*
 * Adds a Cover Startup Project action after the cover application action in the coverage provider
 * group. It is enabled whenever a solution is open and hands that solution to the shared
 * CoverStartupProjectRoutine.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.dotCover.Vs.Presentation.ProfilerLauncher.Actions
{
  [Action(@"Cover &Startup Project",
    IdeaShortcuts = new[] {"Control+Alt+K P", "Control+Alt+K Control+Alt+P"},
    VsShortcuts = new[] {"Control+Alt+K P", "Control+Alt+K Control+Alt+P"}, Id = 5608)]
  public class CoverStartupProjectAction : InterceptableDotCoverAction, IInsertAfter<CoverageProviderActionGroup, Interactive.Presentation.ProfilerLauncher.Actions.CoverApplicationAction>
  {
    protected override bool PerformUpdate(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Returning false disables the action while no solution is loaded.
      return context.Projects().Solution != null;
    }

    protected override void PerformExecute(IDataContext context, DelegateExecute nextExecute)
    {
      // The solution is fetched again at execute time and checked for null, because update and
      // execute are separate calls.
      var solution = context.Projects().Solution;
      if (solution == null)
      {
        return;
      }
      // The routine is resolved from the data context on each execution and runs the
      // build-then-cover flow.
      context.GetComponent<CoverStartupProjectRoutine>().CoverStartupProject(solution);
    }
  }
}
