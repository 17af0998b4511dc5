// Stand-in for the profiler's description of a runtime in a process; the version is null where it isn't known.
using System;

namespace JetBrains.Profiler.Windows
{
  public sealed class RuntimeInfo
  {
    public RuntimeInfo(RuntimeType type, Version version)
    {
      Type = type;
      Version = version;
    }

    public RuntimeType Type { get; }

    public Version Version { get; }
  }
}
