// Stand-in for the saving of the snapshot of a workspace that runs in this process: the snapshot is written to the file
// chosen; a temporary snapshot has unsaved data until then. The snapshot stays where it was opened from.
using System;
using System.Threading.Tasks;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.SnapshotCore;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class SnapshotSaver : ISnapshotSaver, ISnapshotLocationProvider
  {
    private readonly CoverageSnapshot mySnapshot;
    private readonly WorkspaceSnapshotManager myManager;
    private readonly WorkspaceProgressTracker myProgressTracker;
    private bool mySaved;

    public SnapshotSaver(CoverageSnapshot snapshot, WorkspaceSnapshotManager manager, WorkspaceProgressTracker progressTracker)
    {
      mySnapshot = snapshot;
      myManager = manager;
      myProgressTracker = progressTracker;
    }

    public Task SaveSnapshotAsync(string fileName, ProgressId progressId)
    {
      var mode = myManager.GetSnapshotPersistenceMode();
      myManager.SetSnapshotPersistenceMode(SnapshotPersistenceMode.SnapshotSavingInProgress);
      try
      {
        var progress = myProgressTracker.GetIndicator(progressId);
        progress.Start(1);
        mySnapshot.Write(fileName);
        mySaved = true;
        progress.Advance();
        return Task.FromResult(true);
      }
      catch (Exception exception)
      {
        return Task.FromException(exception);
      }
      finally
      {
        myManager.SetSnapshotPersistenceMode(mode);
      }
    }

    public bool HasUnsavedData() => myManager.GetSnapshotPersistenceMode() == SnapshotPersistenceMode.ManualSave && !mySaved;

    public string GetSnapshotLocation() => myManager.Location;
  }
}
