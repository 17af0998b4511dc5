/*
 * Coverage tree feature presenter that saves and restores state and supplies data rules. It tracks
 * whether any nodes were excluded by hand, through a flag, a change signal and a reset action.
 */
using System;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Presenters.Interface
{
  public interface IFilterableCoverageTreeFeaturePresenter : IStatefulFeaturePresenter, IDataRulesProvidingFeaturePresenter
  {
    bool HasManuallyExcludedNodes { get; }
    ISimpleSignal HasManuallyExcludedNodesChanged { get; }
    Action ResetManuallyExcludedNodes { get; }
  }
}
