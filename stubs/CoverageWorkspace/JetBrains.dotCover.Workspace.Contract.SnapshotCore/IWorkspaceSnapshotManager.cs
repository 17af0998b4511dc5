// Stand-in for the coverage workspace's manager of the snapshot that the workspace holds: it opens one, and keeps it as
// its persistence mode says.
using System.Threading.Tasks;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Workspace.Contract.SnapshotCore
{
  public interface IWorkspaceSnapshotManager
  {
    /// <summary>Opens the snapshot of the file in the workspace, in place of the one it held; the flag is carried only.</summary>
    Task OpenSnapshotAsync(string fileName, bool flag, ProgressId progressId);

    SnapshotPersistenceMode GetSnapshotPersistenceMode();

    void SetSnapshotPersistenceMode(SnapshotPersistenceMode mode);
  }
}
