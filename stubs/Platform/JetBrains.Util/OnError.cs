// Stand-in for the platform's choice of what a call does on an error: throw it, log it (as an error, or as a warning
// to a logger), log it silently, ignore it, or tell its message to a reporter.
using System;

namespace JetBrains.Util
{
  public sealed class OnError
  {
    public static readonly OnError Throw = new OnError((ILogger) null, null);
    public static readonly OnError LogException = new OnError((ILogger) null, LoggingLevel.ERROR);
    public static readonly OnError LogExceptionSilently = new OnError((ILogger) null, LoggingLevel.WARN);
    public static readonly OnError Ignore = new OnError((ILogger) null, LoggingLevel.OFF);

    private readonly Action<string> myReport;

    /// <summary>Tells the message of each error to the reporter; the name is for reading only.</summary>
    public OnError(string name, Action<string> report)
    {
      myReport = report;
    }

    private readonly ILogger myLogger;
    private readonly LoggingLevel? myLevel;

    private OnError(ILogger logger, LoggingLevel? level)
    {
      myLogger = logger;
      myLevel = level;
    }

    /// <summary>Logs an error to the logger.</summary>
    public static OnError Error(ILogger logger) => new OnError(logger, LoggingLevel.ERROR);

    /// <summary>Logs an error of the code's own logic to the logger.</summary>
    public static OnError LogAlgorithmError(ILogger logger) => new OnError(logger, LoggingLevel.ERROR);

    /// <summary>Logs a warning to the logger.</summary>
    public static OnError Warn(ILogger logger) => new OnError(logger, LoggingLevel.WARN);

    /// <summary>The function's result; what it throws is thrown on, or handled as this choice says and the default
    /// comes back.</summary>
    public T Catch<T>(Func<T> function)
    {
      try
      {
        return function();
      }
      catch (Exception exception) when (myReport != null)
      {
        myReport(exception.Message);
        return default;
      }
      catch (Exception exception) when (myLevel != null)
      {
        if (myLevel != LoggingLevel.OFF)
          (myLogger ?? JetBrains.Util.Logging.Logger.GetLogger("OnError")).Log(myLevel.Value, exception.Message, exception);
        return default;
      }
    }
  }
}
