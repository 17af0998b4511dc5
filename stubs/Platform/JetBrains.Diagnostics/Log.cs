// Stand-in for the platform's diagnostics entry: the log of a type, which writes to the logger of its name.
using JetBrains.Util;

namespace JetBrains.Diagnostics
{
  /// <summary>
  /// Each log wraps the logger for the type; messages are formatted only at enabled levels, and a
  /// format given without arguments is written as it is.
  /// </summary>
  public static class Log
  {
    public static ILog GetLog<T>() => new LoggerLog(JetBrains.Util.Logging.Logger.GetLogger<T>());

    private sealed class LoggerLog : ILog
    {
      private readonly ILogger myLogger;

      public LoggerLog(ILogger logger) => myLogger = logger;

      private void Write(LoggingLevel level, string format, object[] args)
      {
        if (myLogger.IsEnabled(level))
          myLogger.Log(level, args == null || args.Length == 0 ? format : string.Format(format, args));
      }

      public void Verbose(string format, params object[] args) => Write(LoggingLevel.VERBOSE, format, args);
      public void Info(string format, params object[] args) => Write(LoggingLevel.INFO, format, args);
      public void Warn(string format, params object[] args) => Write(LoggingLevel.WARN, format, args);
      public void Error(string format, params object[] args) => Write(LoggingLevel.ERROR, format, args);
      public void Trace(string format, params object[] args) => Write(LoggingLevel.TRACE, format, args);
    }
  }
}
