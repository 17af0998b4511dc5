// Stand-in for the memory profiler's keeper of snapshot files on disk: a snapshot of the stand-in core is its index file
// alone.
using JetBrains.Application.Progress;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.Profiler.Snapshot.Storage;
using JetBrains.Util;

namespace JetBrains.dotMemory.Dal.Interface.Conversion.Independent
{
  public sealed class SnapshotDiskManager : ISnapshotDiskManager
  {
    public FileSystemPath Move(FileSystemPath from, FileSystemPath to, IProgressIndicator progress)
    {
      SnapshotUtil.Move(progress, from, to);
      return to;
    }
  }
}
