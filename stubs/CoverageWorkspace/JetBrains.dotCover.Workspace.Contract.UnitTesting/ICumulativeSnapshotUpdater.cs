// Stand-in for the coverage workspace's updater of the snapshot that gathers the coverage of unit test runs: it adds the
// data of raw snapshots to it and drops all of it, reporting the progress under the id given.
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Workspace.Contract.UnitTesting
{
  public interface ICumulativeSnapshotUpdater
  {
    /// <summary>Adds the data of the raw snapshots; the tests and runs that they are of, when not null, go with it.</summary>
    Task AddDataFromRawSnapshotsAsync(ProgressId progressId, IList<string> rawSnapshotFiles, object tests, object runs);

    /// <summary>Drops all the data.</summary>
    Task ClearAsync(ProgressId progressId);
  }
}
