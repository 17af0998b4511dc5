// Stand-in for the profiler's error when a profiling session can't be launched or attached.
using System;

namespace JetBrains.Profiler.Launcher
{
  public class LauncherException : Exception
  {
    public LauncherException(string message, Exception innerException = null) : base(message, innerException)
    {
    }
  }
}
