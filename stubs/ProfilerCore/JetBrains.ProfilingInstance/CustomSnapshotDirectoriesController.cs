// Stand-in for the profiler's choice of folders for a session's snapshots and logs, in place of the defaults.
using JetBrains.Util;

namespace JetBrains.ProfilingInstance
{
  public class CustomSnapshotDirectoriesController : ICustomProfilingViewer
  {
    public CustomSnapshotDirectoriesController(FileSystemPath snapshotsDirectory, FileSystemPath logsDirectory, object snapshotsCleaner, object logsCleaner)
    {
      SnapshotsDirectory = snapshotsDirectory;
      LogsDirectory = logsDirectory;
    }

    public FileSystemPath SnapshotsDirectory { get; }

    public FileSystemPath LogsDirectory { get; }
  }
}
