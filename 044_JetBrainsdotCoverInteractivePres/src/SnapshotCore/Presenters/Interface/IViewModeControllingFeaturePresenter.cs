/*
 * Exposes a non-null signal that carries a snapshot view mode when it changes.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface IViewModeControllingFeaturePresenter
  {
    [NotNull]
    ISignal<SnapshotViewMode> ViewModeChanged { get; }
  }
}
