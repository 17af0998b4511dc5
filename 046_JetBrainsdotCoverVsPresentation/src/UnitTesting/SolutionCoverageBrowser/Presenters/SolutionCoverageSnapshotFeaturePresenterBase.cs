/*
 * Shared base for solution coverage feature presenters: it keeps the workspace context passed to
 * its constructor and answers IsSolutionCoverage from it.
 */
namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters
{
  using JetBrains.dotCover.Core.Workspaces.Model.Interface;
  using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
  using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
  using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;

  internal abstract class SolutionCoverageSnapshotFeaturePresenterBase :
    ISolutionCoverageSnapshotFeaturePresenter
  {
    private readonly IWorkspaceContext myWorkspaceContext;

    protected SolutionCoverageSnapshotFeaturePresenterBase(IWorkspaceContext workspaceContext)
    {
      myWorkspaceContext = workspaceContext;
    }

    /// <summary>
    /// Computed from the workspace context on every read rather than stored at construction, so it
    /// always reflects the context's current answer.
    /// </summary>
    public bool IsSolutionCoverage => myWorkspaceContext.IsSolutionCoverageWorkspace();
  }
}
