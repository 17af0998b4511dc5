// Stand-in for the platform's logger helpers: messages and exceptions at a level.
using System;

namespace JetBrains.Util
{
  public static class LoggerEx
  {
    public static void Verbose(this ILogger logger, string message) => logger.Log(LoggingLevel.VERBOSE, message);

    public static void Verbose(this ILogger logger, string format, params object[] args)
    {
      if (logger.IsEnabled(LoggingLevel.VERBOSE))
        logger.Log(LoggingLevel.VERBOSE, string.Format(format, args));
    }

    public static void Error(this ILogger logger, string message) => logger.Log(LoggingLevel.ERROR, message);

    public static void Error(this ILogger logger, string format, params object[] args) => logger.Log(LoggingLevel.ERROR, string.Format(format, args));

    public static void Error(this ILogger logger, Exception exception) => logger.Log(LoggingLevel.ERROR, exception.Message, exception);

    public static void Error(this ILogger logger, Exception exception, string message) => logger.Log(LoggingLevel.ERROR, message, exception);

    public static void Error(this ILogger logger, Exception exception, string format, params object[] args) =>
      logger.Log(LoggingLevel.ERROR, string.Format(format, args), exception);

    public static void LogException(this ILogger logger, LoggingLevel level, Exception exception, ExceptionOrigin origin) => logger.Log(level, origin + ": " + exception.Message, exception);

    /// <summary>Logs the exception as an error with its message.</summary>
    public static void LogException(this ILogger logger, Exception exception) => logger.Log(LoggingLevel.ERROR, exception.Message, exception);

    /// <summary>Logs the exception as an error, without raising it further.</summary>
    public static void LogExceptionSilently(this ILogger logger, Exception exception) => logger.Log(LoggingLevel.ERROR, exception.Message, exception);

    /// <summary>An error caused by the world outside the program, such as a wrong argument or a missing process.</summary>
    public static void ErrorOuterWorld(this ILogger logger, string format, params object[] args) => logger.Log(LoggingLevel.ERROR, args.Length == 0 ? format : string.Format(format, args));

    /// <summary>An exception caused by data from outside the program: logged as an error with its message.</summary>
    public static void LogOuterDataException(this ILogger logger, Exception exception) => logger.Log(LoggingLevel.ERROR, exception.Message, exception);

    /// <summary>Logs the formatted message now and again, marked as ended, when the lifetime ends.</summary>
    public static void LogBracket(this ILogger logger, JetBrains.Lifetimes.Lifetime lifetime, LoggingLevel level, string format, params object[] args)
    {
      var message = args.Length == 0 ? format : string.Format(format, args);
      logger.Log(level, message);
      lifetime.OnTermination(() => logger.Log(level, message + " (ended)"));
    }
  }
}
