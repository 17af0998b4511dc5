// Stand-in for the profiler's core setting CoreDebug; the parts name no member of it.
namespace JetBrains.Profiler.Windows.Options
{
  public enum CoreDebug
  {
  }
}
