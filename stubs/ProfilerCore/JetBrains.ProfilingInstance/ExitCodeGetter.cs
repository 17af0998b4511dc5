// Stand-in for the profiler's way to ask for the profiled application's exit code: waits at most the time given, and
// is null when the code isn't known by then.
using System;

namespace JetBrains.ProfilingInstance
{
  public delegate int? ExitCodeGetter(TimeSpan timeout);
}
