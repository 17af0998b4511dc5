// Stand-in for the platform's log record: what a logger hands to each listener.
using System;

namespace JetBrains.Util.Logging
{
  public class LogEvent
  {
    public LogEvent(LoggingLevel level, string category, string message, Exception originalException)
    {
      Level = level;
      Category = category;
      Message = message;
      OriginalException = originalException;
    }

    public LoggingLevel Level { get; }

    public string Category { get; }

    public string Message { get; }

    /// <summary>The exception logged with the message, if any.</summary>
    public Exception OriginalException { get; }

    /// <summary>The message with the exception after it.</summary>
    public string FullMessage => OriginalException == null ? Message : Message + Environment.NewLine + OriginalException;
  }
}
