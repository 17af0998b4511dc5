// Stand-in for the profiler's alert from the host or the core: a message, how grave it is, when it came and the result
// code of the failure it tells of.
using System;
using JetBrains.Interop.WinApi;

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

    /// <summary>When the alert was made.</summary>
    public DateTime DateTime { get; } = DateTime.Now;

    /// <summary>The result code of the failure; none (0) here, as this core reports no result codes.</summary>
    public HResults HResult { get; }
  }
}
