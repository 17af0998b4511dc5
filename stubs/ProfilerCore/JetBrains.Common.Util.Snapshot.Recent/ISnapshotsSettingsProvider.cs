// Stand-in for the settings of the snapshot store: the folder snapshots go to, and the folders that were the store
// before.
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.Common.Util.Snapshot.Recent
{
  public interface ISnapshotsSettingsProvider
  {
    /// <summary>Empty while none is set.</summary>
    IProperty<FileSystemPath> CurrentSnapshotsStore { get; }

    IProperty<IList<FileSystemPath>> OldStorePaths { get; }
  }
}
