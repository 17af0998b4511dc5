using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Core.PresentationState.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Core.PresentationState.Model
{
  /// <summary>
  /// The presentation state of the snapshot open: namespaces are nested until the user flattens them.
  /// </summary>
  [SnapshotPresentationComponent]
  public class SnapshotPresentationState : ISnapshotPresentationState
  {
    public SnapshotPresentationState(Lifetime lifetime)
    {
      FlattenNamespaces = new Property<bool>(lifetime, "SnapshotPresentationState.FlattenNamespaces", false);
    }

    public IProperty<bool> FlattenNamespaces { get; }
  }
}
