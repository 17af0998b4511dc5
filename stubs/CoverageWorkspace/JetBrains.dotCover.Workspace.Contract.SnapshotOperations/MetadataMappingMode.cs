// Stand-in for the coverage workspace's way of matching the code of the merged snapshots.
namespace JetBrains.dotCover.Workspace.Contract.SnapshotOperations
{
  public enum MetadataMappingMode
  {
    /// <summary>Code is matched by where it stands in each snapshot.</summary>
    UseIndexInSnapshot
  }
}
