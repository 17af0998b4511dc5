/*
 * Feature presenter with a non-null signal that asks for the feature to be activated.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface IActivationControllingFeaturePresenter : IFeaturePresenter
  {
    [NotNull]
    ISimpleSignal ActivationRequested { get; }
  }
}
