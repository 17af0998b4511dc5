// Stand-in for the profiler's choice of folders for a session's snapshots and logs, in place of the defaults.
using JetBrains.Lifetimes;
using JetBrains.Profiler.Profile;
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

    /// <summary>The profiling instance reads the folders itself; nothing is to be done before.</summary>
    public void BeforeProfilingStarted(Lifetime profilerLifetime, IHostProfileSubscription hostProfileSubscription)
    {
    }
  }
}
