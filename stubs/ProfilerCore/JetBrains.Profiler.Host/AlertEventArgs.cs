// Stand-in for the profiler's alert from the host or the core: a message and how grave it is.
namespace JetBrains.Profiler.Host
{
  public class AlertEventArgs
  {
    public AlertEventArgs(AlertSeverity severity, string message)
    {
      Severity = severity;
      Message = message;
    }

    public AlertSeverity Severity { get; }

    public string Message { get; }
  }
}
