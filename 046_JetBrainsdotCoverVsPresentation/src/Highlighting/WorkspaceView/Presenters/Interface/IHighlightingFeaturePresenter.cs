/*
 * Feature presenter that supplies data rules and holds a read-write flag that turns coverage
 * highlighting on or off.
 */
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.WorkspaceView.Presenters.Interface
{
  public interface IHighlightingFeaturePresenter : IDataRulesProvidingFeaturePresenter
  {
    bool HighlightingEnabled { get; set; }
  }
}
