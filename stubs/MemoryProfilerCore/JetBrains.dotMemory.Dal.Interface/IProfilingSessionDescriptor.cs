// Stand-in for the memory profiler's description of a profiling session: its id and the process profiled.
using JetBrains.Util;

namespace JetBrains.dotMemory.Dal.Interface
{
  public interface IProfilingSessionDescriptor
  {
    ProfilingSessionId SessionId { get; }

    int ProcessId { get; }

    FileSystemPath ExecutablePath { get; }
  }
}
