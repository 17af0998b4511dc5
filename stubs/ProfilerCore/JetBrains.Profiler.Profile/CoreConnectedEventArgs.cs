// Stand-in for the profiler's news of a core connected to a profiled process.
using JetBrains.Profiler.Identities;
using JetBrains.Util;

namespace JetBrains.Profiler.Profile
{
  public sealed class CoreConnectedEventArgs
  {
    public CoreConnectedEventArgs(CoreIdentity coreIdentity, int processId, FileSystemPath executable)
    {
      CoreIdentity = coreIdentity;
      ProcessId = processId;
      Executable = executable;
    }

    public CoreIdentity CoreIdentity { get; }

    public int ProcessId { get; }

    public FileSystemPath Executable { get; }
  }
}
