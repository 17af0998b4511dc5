// Stand-in for the profiler's core setting CoreLogMask; the parts name no member of it.
namespace JetBrains.Profiler.Windows.Options
{
  public enum CoreLogMask
  {
  }
}
