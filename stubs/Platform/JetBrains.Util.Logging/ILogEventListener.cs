// Stand-in for the platform's log listener: receives every record written at or above its level.
using System;

namespace JetBrains.Util.Logging
{
  public interface ILogEventListener
  {
    void OnLogEvent(LoggingLevel level, string category, string message, Exception exception);
  }
}
