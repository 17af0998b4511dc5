// Stand-in for the platform's logger entry point: loggers per category and the log folder.
using System;
using System.IO;

namespace JetBrains.Util.Logging
{
  public static class Logger
  {
    private static readonly ILogger ourRoot = GetLogger("Logger");

    public static ILogger GetLogger(Type type) => GetLogger(type.FullName);

    public static ILogger GetLogger<T>() => GetLogger(typeof(T));

    /// <summary>A verbose message of the root logger, formatted when verbose records are listened to.</summary>
    public static void LogMessage(string format, params object[] args)
    {
      if (ourRoot.IsEnabled(LoggingLevel.VERBOSE))
        ourRoot.Log(LoggingLevel.VERBOSE, args.Length == 0 ? format : string.Format(format, args));
    }

    public static ILogger GetLogger(string category) => LogManager.Instance.GetLogger(category);

    /// <summary>Logs the message as an error of the root logger when the condition is false.</summary>
    public static void Assert(bool condition, string message)
    {
      if (!condition)
        ourRoot.Log(LoggingLevel.ERROR, message);
    }

    /// <summary>Logs the message (its arguments formatted in) as an error when the condition is false; the sensitive
    /// data's placeholder stays as it is, its value is not written.</summary>
    public static void AssertWithSensitiveData(bool condition, string format, JetBrains.Util.Pair<string, object> sensitiveData, params object[] args)
    {
      if (!condition)
        ourRoot.Log(LoggingLevel.ERROR, string.Format(format, args));
    }

    /// <summary>The folder that file logs go to: JetLogs in the temporary folder.</summary>
    public static FileSystemPath LogFolderPath => FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "JetLogs"));

    /// <summary>The log file of the name in the log folder.</summary>
    public static FileSystemPath GetDefaultLogFile(string name) => LogFolderPath.Combine(name + ".log");

    /// <summary>Whether the product writes its log to files.</summary>
    public static bool IsFileLoggingEnabled { get; set; }

    /// <summary>The level of the file logs when one is set; null for the default.</summary>
    public static LoggingLevel? FileLoggingLevel { get; set; }

    /// <summary>Runs the action; an exception it throws is logged and goes no further.</summary>
    public static void CatchIgnore(Action action)
    {
      try
      {
        action();
      }
      catch (Exception exception)
      {
        LogExceptionSilently(exception);
      }
    }

    public static void LogError(string message) => ourRoot.Error(message);

    /// <summary>Runs the action; an exception it throws is logged and goes no further.</summary>
    public static void CatchSilent(Action action) => CatchIgnore(action);

    /// <summary>Runs the action; an exception it throws is logged as an error and goes no further.</summary>
    public static void Catch(Action action) => ourRoot.Catch(action);

    /// <summary>The function's result; what it throws is logged, and then the default is given.</summary>
    public static T Catch<T>(Func<T> function) => ourRoot.Catch(function);

    /// <summary>The function's result; when it throws, the exception is logged, goes no further, and the fallback is
    /// given.</summary>
    public static T CatchSilent<T>(Func<T> function, T fallback = default)
    {
      try
      {
        return function();
      }
      catch (Exception exception)
      {
        LogExceptionSilently(exception);
        return fallback;
      }
    }

    /// <summary>As CatchSilent: the function's result, or the fallback when it throws.</summary>
    public static T CatchIgnore<T>(Func<T> function, T fallback = default) => CatchSilent(function, fallback);

    /// <summary>Logs the exception as an error of the root logger.</summary>
    public static void LogException(Exception exception) => LogExceptionSilently(exception);

    /// <summary>Logs the exception without raising it further.</summary>
    /// <summary>An exception that is let go on purpose: kept in the log at the lowest level.</summary>
    public static void DropException(Exception exception) => ourRoot.Log(LoggingLevel.TRACE, exception.Message, exception);

    public static void LogExceptionSilently(Exception exception) => ourRoot.Log(LoggingLevel.ERROR, exception.Message, exception);

    /// <summary>A message of the root logger at the level, formatted when that level is listened to.</summary>
    public static void LogMessage(LoggingLevel level, string format, params object[] args)
    {
      if (ourRoot.IsEnabled(level))
        ourRoot.Log(level, args.Length == 0 ? format : string.Format(format, args));
    }

    /// <summary>A failed assertion of the code: logged as an error.</summary>
    public static void Fail(string format, params object[] args) => ourRoot.Error("Assertion failed: " + (args.Length == 0 ? format : string.Format(format, args)));

    /// <summary>Logs the exception as an error, with the message.</summary>
    public static void LogException(string message, Exception exception) => ourRoot.Log(LoggingLevel.ERROR, message, exception);

    /// <summary>Logs the formatted message as an error.</summary>
    public static void LogError(string format, params object[] args) => ourRoot.Error(string.Format(format, args));
  }
}
