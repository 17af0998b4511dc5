/*
 * Feature presenter with a flag telling whether it works on solution coverage.
 */
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface
{
  public interface ISolutionCoverageSnapshotFeaturePresenter : IFeaturePresenter
  {
    bool IsSolutionCoverage { get; }
  }
}
