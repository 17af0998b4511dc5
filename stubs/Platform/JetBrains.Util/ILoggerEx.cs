// Stand-in for the platform's logger helpers named ILoggerEx: messages at a level, formatted when the level is on.
using System;

namespace JetBrains.Util
{
  public static class ILoggerEx
  {
    public static void LogMessage(this ILogger logger, LoggingLevel level, string message) => logger.Log(level, message);

    public static void LogMessage(this ILogger logger, LoggingLevel level, string format, params object[] args) => Write(logger, level, format, args);

    public static bool IsTraceEnabled(this ILogger logger) => logger.IsEnabled(LoggingLevel.TRACE);

    public static void Trace(this ILogger logger, string message) => logger.Log(LoggingLevel.TRACE, message);

    public static void Trace(this ILogger logger, string format, params object[] args) => Write(logger, LoggingLevel.TRACE, format, args);

    public static void Info(this ILogger logger, string format, params object[] args) => Write(logger, LoggingLevel.INFO, format, args);

    public static void Warn(this ILogger logger, string format, params object[] args) => Write(logger, LoggingLevel.WARN, format, args);

    public static void Warn(this ILogger logger, Exception exception, string message) => logger.Log(LoggingLevel.WARN, message, exception);

    public static void Warn(this ILogger logger, Exception exception) => logger.Log(LoggingLevel.WARN, exception.Message, exception);

    /// <summary>Called by its class name only, beside LoggerEx.Verbose.</summary>
    public static void Verbose(ILogger logger, string format, params object[] args) => Write(logger, LoggingLevel.VERBOSE, format, args);

    /// <summary>Called by its class name only, beside LoggerEx.Error.</summary>
    /// <summary>Logs the exception as a failed assertion (an error).</summary>
    public static void LogAssertion(ILogger logger, Exception exception) => logger.Log(LoggingLevel.ERROR, exception.Message, exception);

    public static void Error(ILogger logger, Exception exception) => logger.Log(LoggingLevel.ERROR, exception.Message, exception);

    private static void Write(ILogger logger, LoggingLevel level, string format, object[] args)
    {
      if (logger.IsEnabled(level))
        logger.Log(level, args.Length == 0 ? format : string.Format(format, args));
    }
  }
}
