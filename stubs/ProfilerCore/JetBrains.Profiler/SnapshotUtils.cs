// Stand-in for the profiler's helpers of the snapshot store, created on demand.
using System;
using System.Globalization;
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
  }
}
