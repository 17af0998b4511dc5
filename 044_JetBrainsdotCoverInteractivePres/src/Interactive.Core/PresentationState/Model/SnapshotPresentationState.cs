using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Core.PresentationState.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Core.PresentationState.Model
{
  /// <summary>
  /// The presentation state of the snapshot open: namespaces are nested until the user flattens them, which the
  /// workspace's coverage tree follows.
  /// </summary>
  [SnapshotPresentationComponent]
  public class SnapshotPresentationState : ISnapshotPresentationState
  {
    public SnapshotPresentationState(Lifetime lifetime, ICoverageTreeStructureProvider structureProvider)
    {
      FlattenNamespaces = new Property<bool>(lifetime, "SnapshotPresentationState.FlattenNamespaces", false);
      FlattenNamespaces.Change.Advise(lifetime, structureProvider.SetNamespacesFlattened);
    }

    public IProperty<bool> FlattenNamespaces { get; }
  }
}
