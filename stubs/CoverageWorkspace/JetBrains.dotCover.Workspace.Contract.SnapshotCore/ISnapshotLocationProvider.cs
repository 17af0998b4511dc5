// Stand-in for the coverage workspace's location of the snapshot it holds: the file it lives in.
namespace JetBrains.dotCover.Workspace.Contract.SnapshotCore
{
  public interface ISnapshotLocationProvider
  {
    string GetSnapshotLocation();
  }
}
