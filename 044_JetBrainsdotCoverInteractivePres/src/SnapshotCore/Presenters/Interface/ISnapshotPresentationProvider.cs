/*
 * Observable property holding a light container for snapshot presentation.
 */
using JetBrains.DataFlow;
using JetBrains.dotCover.Shared.LightContainer;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface ISnapshotPresentationProvider
  {
    IProperty<ILightContainer> SnapshotPresentationContainer { get; }
  }
}
