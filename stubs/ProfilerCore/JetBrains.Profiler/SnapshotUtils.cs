// Stand-in for the profiler's helpers of the snapshot store, created on demand.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using JetBrains.Application.Progress;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Util;

namespace JetBrains.Profiler
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class SnapshotUtils : ISnapshotUtils
  {
    /// <summary>"name yyyy-MM-dd HH-mm-ss" in the store, with " (2)", " (3)", … added while that exists.</summary>
    public FileSystemPath GetUniqueSnapshotDirectory(FileSystemPath store, string snapshotName, DateTime startTime)
    {
      var name = snapshotName + " " + startTime.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture);
      var directory = store.Combine(name);
      for (var i = 2; directory.Exists != FileSystemPath.Existence.Missing; i++)
        directory = store.Combine($"{name} ({i})");
      return directory;
    }

    /// <summary>The index file (the snapshot of this core) renamed in its folder, keeping its extension; fails when one of
    /// that name is there.</summary>
    public FileSystemPath RenameSnapshot(FileSystemPath indexFile, DateTime startTime, string newName, bool isTemporary, IProgressIndicator progress)
    {
      var target = indexFile.Directory.Combine(newName + indexFile.ExtensionWithDot);
      if (target.Exists != FileSystemPath.Existence.Missing)
        throw new IOException($"The snapshot '{target}' exists already.");
      indexFile.Move(target);
      return target;
    }

    public void Delete(IProgressIndicator progress, FileSystemPath indexFile, bool deleteEmptyFolder) =>
      JetBrains.Profiler.Snapshot.Storage.SnapshotUtil.Delete(progress, indexFile, deleteEmptyFolder);

    /// <summary>The index file, when it cannot be opened for writing alone.</summary>
    public IEnumerable<FileSystemPath> Locked(FileSystemPath indexFile)
    {
      try
      {
        using (new FileStream(indexFile.FullPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
          return EmptyList<FileSystemPath>.Instance;
      }
      catch (IOException) when (indexFile.ExistsFile)
      {
        return new[] {indexFile};
      }
    }
  }
}
