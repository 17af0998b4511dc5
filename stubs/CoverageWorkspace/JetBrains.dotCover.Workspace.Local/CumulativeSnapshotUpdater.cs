// Stand-in for the updater of the snapshot that gathers the coverage of unit test runs, in a workspace that runs in this
// process: that snapshot is the one the workspace holds (none: an empty one); adding raw snapshots holds its merge with
// them in its place, clearing holds an empty one, each reporting to the indicator of the progress id.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.UnitTesting;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class CumulativeSnapshotUpdater : ICumulativeSnapshotUpdater
  {
    private readonly WorkspaceSnapshotManager mySnapshotManager;
    private readonly WorkspaceProgressTracker myProgressTracker;

    public CumulativeSnapshotUpdater(WorkspaceSnapshotManager snapshotManager, WorkspaceProgressTracker progressTracker)
    {
      mySnapshotManager = snapshotManager;
      myProgressTracker = progressTracker;
    }

    /// <summary>The raw snapshots' files carry the tests that covered each member themselves, so the tests and runs given
    /// add nothing to them.</summary>
    public Task AddDataFromRawSnapshotsAsync(ProgressId progressId, IList<string> rawSnapshotFiles, object tests, object runs) => Run(() =>
    {
      var progress = myProgressTracker.GetIndicator(progressId);
      progress.Start(rawSnapshotFiles.Count + 1);
      var snapshots = new List<CoverageSnapshot> {mySnapshotManager.Snapshot ?? new CoverageSnapshot(new CoveredMember[0])};
      foreach (var file in rawSnapshotFiles)
      {
        snapshots.Add(CoverageSnapshot.Read(file));
        progress.Advance();
      }
      mySnapshotManager.Hold(CoverageSnapshot.Merge(snapshots), mySnapshotManager.Location);
      progress.Advance();
    });

    public Task ClearAsync(ProgressId progressId) => Run(() =>
    {
      var progress = myProgressTracker.GetIndicator(progressId);
      progress.Start(1);
      mySnapshotManager.Hold(new CoverageSnapshot(new CoveredMember[0]), mySnapshotManager.Location);
      progress.Advance();
    });

    /// <summary>A task done at once, faulted with what the action throws.</summary>
    private static Task Run(Action action)
    {
      try
      {
        action();
        return Task.FromResult(true);
      }
      catch (Exception exception)
      {
        return Task.FromException(exception);
      }
    }
  }
}
