/*
 * View that receives the snapshot view mode it should show.
 */
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface
{
  public interface IViewModeDependentFeatureView
  {
    void SetViewMode(SnapshotViewMode viewMode);
  }
}
