// Stand-in for the platform's logging helpers that take an exception with a message.
using System;

namespace JetBrains.Util
{
  public static class LogEx
  {
    public static void Warn(ILogger logger, Exception exception, string message) => logger.Log(LoggingLevel.WARN, message, exception);
  }
}
