/*
 * Main control contributor whose visibility is an observable boolean property.
 */
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface
{
  public interface IDynamicMainControlContributingFeatureView : IMainControlContributingFeatureView
  {
    IProperty<bool> Visible { get; }
  }
}
