// Stand-in for the memory profiler's description of a profiling session of a process that the core connected to.
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.Util;

namespace JetBrains.dotMemory.Dal.Profiling
{
  public sealed class ProfilingSessionDescriptor : IProfilingSessionDescriptor
  {
    public ProfilingSessionDescriptor(ProfilingSessionId sessionId, int processId, FileSystemPath executablePath)
    {
      SessionId = sessionId;
      ProcessId = processId;
      ExecutablePath = executablePath;
    }

    public ProfilingSessionId SessionId { get; }

    public int ProcessId { get; }

    public FileSystemPath ExecutablePath { get; }
  }
}
