// Stand-in for the coverage tool's manager of coverage snapshots on disk; the host providers only hand it on.
namespace JetBrains.dotCover.DataAccess.SnapshotCore.Dal.Interface
{
  public interface ICoverageSnapshotManager
  {
  }
}
