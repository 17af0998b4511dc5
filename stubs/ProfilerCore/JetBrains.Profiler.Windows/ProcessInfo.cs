// Stand-in for the profiler's description of a process that can be attached to, with the runtimes it hosts.
using System.Collections.Generic;

namespace JetBrains.Profiler.Windows
{
  public sealed class ProcessInfo
  {
    public ProcessInfo(int processId, string name, string executable, IList<RuntimeInfo> runtimes)
    {
      ProcessId = processId;
      Name = name;
      Executable = executable;
      Runtimes = runtimes;
    }

    public int ProcessId { get; }

    public string Name { get; }

    public string Executable { get; }

    public IList<RuntimeInfo> Runtimes { get; }
  }
}
