// Stand-in for the profiler's helpers of the snapshot store.
using System;
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.Util;

namespace JetBrains.Profiler
{
  public interface ISnapshotUtils
  {
    /// <summary>A folder for a snapshot in the store, named after the snapshot and its start, that does not exist yet.</summary>
    FileSystemPath GetUniqueSnapshotDirectory(FileSystemPath store, string snapshotName, DateTime startTime);

    /// <summary>Gives the snapshot another name; returns its new index file.</summary>
    FileSystemPath RenameSnapshot(FileSystemPath indexFile, DateTime startTime, string newName, bool isTemporary, IProgressIndicator progress);

    /// <summary>Deletes the snapshot; with its folder, when that is left empty and deleteEmptyFolder is set.</summary>
    void Delete(IProgressIndicator progress, FileSystemPath indexFile, bool deleteEmptyFolder);

    /// <summary>The snapshot's files that another holds open.</summary>
    IEnumerable<FileSystemPath> Locked(FileSystemPath indexFile);
  }
}
