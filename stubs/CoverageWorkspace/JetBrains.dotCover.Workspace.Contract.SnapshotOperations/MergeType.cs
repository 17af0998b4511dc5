// Stand-in for the coverage workspace's way of merging snapshots.
namespace JetBrains.dotCover.Workspace.Contract.SnapshotOperations
{
  public enum MergeType
  {
    /// <summary>What one source or another covers is covered in the merged snapshot.</summary>
    And
  }
}
