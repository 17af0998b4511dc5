// Stand-in for the profiler's severity of an alert from the host or the core.
namespace JetBrains.Profiler
{
  public enum AlertSeverity
  {
    Warning,
    Error,
    Fatal
  }
}
