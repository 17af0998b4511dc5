// Stand-in for the coverage workspace's saving of the snapshot it holds to a file.
using System.Threading.Tasks;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Workspace.Contract.SnapshotCore
{
  public interface ISnapshotSaver
  {
    Task SaveSnapshotAsync(string fileName, ProgressId progressId);

    /// <summary>Whether the snapshot has anything that only a save keeps.</summary>
    bool HasUnsavedData();
  }
}
