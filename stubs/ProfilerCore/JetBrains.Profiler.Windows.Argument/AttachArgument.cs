// Stand-in for the profiler's target of an attach: the process and the runtime in it.
using System;
using JetBrains.Profiler.Configuration;

namespace JetBrains.Profiler.Windows.Argument
{
  public class AttachArgument : IArgument
  {
    public int ProcessId { get; set; }

    public RuntimeType RuntimeType { get; set; }

    public Version RuntimeVersion { get; set; }
  }
}
