// Stand-in for the platform's verdict on a host run: it listens to the log while the host runs and counts the errors.
using System;
using System.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Application.Environment.HostParameters
{
  public sealed class HostRunVerdict : ILogEventListener
  {
    private int myErrors;

    public void OnLogEvent(LogEvent logEvent) => OnLogEvent(logEvent.Level, logEvent.Category, logEvent.Message, logEvent.OriginalException);

    public void OnLogEvent(LoggingLevel level, string category, string message, Exception exception)
    {
      if (level <= LoggingLevel.ERROR)
        Interlocked.Increment(ref myErrors);
    }

    /// <summary>True when an error was logged while the host ran.</summary>
    public bool IsWithErrors() => myErrors > 0;
  }
}
