using JetBrains.DataFlow;

namespace JetBrains.dotCover.Interactive.Core.PresentationState.Model.Interface
{
  /// <summary>
  /// How a snapshot is presented, whatever feature shows it.
  /// </summary>
  public interface ISnapshotPresentationState
  {
    /// <summary>True shows each namespace as one node under its assembly; false nests namespaces by their parts.</summary>
    IProperty<bool> FlattenNamespaces { get; }
  }
}
