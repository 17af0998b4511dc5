// Stand-in for the profiler's core setting CoreConfiguration; the parts name no member of it.
namespace JetBrains.Profiler.Windows.Options
{
  public enum CoreConfiguration
  {
    Release,
    Debug
  }
}
