// Stand-in for the platform's helpers that log an exception as an error with where it came from.
using System;

namespace JetBrains.Util
{
  public static class LoggerOriginEx
  {
    public static void Error(this ILogger logger, Exception exception, ExceptionOrigin origin) => logger.LogException(LoggingLevel.ERROR, exception, origin);
  }
}
