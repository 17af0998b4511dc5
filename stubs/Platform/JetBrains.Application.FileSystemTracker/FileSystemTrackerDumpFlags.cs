// Stand-in for the platform's parts of a file system tracker's state to write out.
using System;

namespace JetBrains.Application.FileSystemTracker
{
  [Flags]
  public enum FileSystemTrackerDumpFlags
  {
    None = 0,
    PathToWatchers = 1,
    PendingChanges = 2,
    AccumulatedChanges = 4
  }
}
