/*
 * Exposes the filter-editing feature of the solution coverage browser. EditCoverageFilters runs
 * EditFiltersAction through the action manager. GetDataRules registers this presenter in the data
 * context so actions can look it up. Whether the workspace is a solution coverage one is answered
 * by the base class from the workspace context.
 */
namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters
{
  using System.Collections.Generic;
  using JetBrains.Application.DataContext;
  using JetBrains.Application.UI.Actions.ActionManager;
  using JetBrains.DataFlow;
  using JetBrains.dotCover.Core.Workspaces.Model.Interface;
  using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Actions;
  using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
  using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;

  [SnapshotPresentationComponent]
  internal class SolutionCoverageFilteringFeaturePresenter :
    SolutionCoverageSnapshotFeaturePresenterBase,
    ISolutionCoverageFilteringFeaturePresenter
  {
    private readonly Lifetime myLifetime;
    private readonly IActionManager myActionManager;

    public SolutionCoverageFilteringFeaturePresenter(
      Lifetime lifetime,
      IWorkspaceContext workspaceContext,
      IActionManager actionManager)
      : base(workspaceContext)
    {
      myLifetime = lifetime;
      myActionManager = actionManager;
    }

    public void EditCoverageFilters()
    {
      // The action runs under the presenter's own lifetime, taken from the constructor, rather
      // than a lifetime supplied per call.
      myActionManager.ExecuteActionGuarded<EditFiltersAction>(myLifetime);
    }

    /// <summary>
    /// Publishes this presenter under the FilteringFeaturePresenter data constant so actions can
    /// find it.
    /// </summary>
    public IEnumerable<IDataRule> GetDataRules() =>
        DataRules.AddRule(
          "FilteringFeaturePresenter", 
        SolutionCoverageWorkspaceDataConstants.FilteringFeaturePresenter,
        this);
  }
}
