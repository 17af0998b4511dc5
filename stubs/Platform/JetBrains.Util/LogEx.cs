// Stand-in for the platform's logging helpers that take an exception with a message, and that run an action and log
// what it throws as a warning.
using System;

namespace JetBrains.Util
{
  public static class LogEx
  {
    public static void Warn(ILogger logger, Exception exception, string message) => logger.Log(LoggingLevel.WARN, message, exception);

    public static void CatchWarn(ILogger logger, Action action) => logger.CatchWarn(action);
  }
}
