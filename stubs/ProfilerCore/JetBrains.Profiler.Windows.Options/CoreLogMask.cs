// Stand-in for the profiler's core setting CoreLogMask: which core logs are written.
namespace JetBrains.Profiler.Windows.Options
{
  public enum CoreLogMask
  {
    All = -1
  }
}
