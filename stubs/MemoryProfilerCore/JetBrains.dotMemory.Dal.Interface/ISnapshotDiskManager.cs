// Stand-in for the memory profiler's keeper of snapshot files on disk.
using JetBrains.Application.Progress;
using JetBrains.Util;

namespace JetBrains.dotMemory.Dal.Interface
{
  public interface ISnapshotDiskManager
  {
    /// <summary>Moves the snapshot to the target and returns where it now is.</summary>
    FileSystemPath Move(FileSystemPath from, FileSystemPath to, IProgressIndicator progress);
  }
}
