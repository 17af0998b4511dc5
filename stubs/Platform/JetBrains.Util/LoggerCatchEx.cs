// Stand-in for the platform's logger helpers that run code and log what it throws instead of passing it on.
using System;

namespace JetBrains.Util
{
  public static class LoggerCatchEx
  {
    /// <summary>Runs the action; an exception it throws is logged as an error and goes no further.</summary>
    public static void Catch(this ILogger logger, Action action)
    {
      try
      {
        action();
      }
      catch (Exception exception)
      {
        logger.Log(LoggingLevel.ERROR, exception.Message, exception);
      }
    }

    /// <summary>The function's result; when it throws, the exception is logged and the result is the default.</summary>
    public static T Catch<T>(this ILogger logger, Func<T> function)
    {
      try
      {
        return function();
      }
      catch (Exception exception)
      {
        logger.Log(LoggingLevel.ERROR, exception.Message, exception);
        return default(T);
      }
    }

    /// <summary>Runs the action; an exception it throws is logged as a warning and goes no further.</summary>
    public static void CatchSilent(this ILogger logger, Action action)
    {
      try
      {
        action();
      }
      catch (Exception exception)
      {
        logger.Log(LoggingLevel.WARN, exception.Message, exception);
      }
    }

    /// <summary>The function's result; when it throws, the exception is logged as a warning and the result is the default.</summary>
    public static T CatchSilent<T>(this ILogger logger, Func<T> function)
    {
      try
      {
        return function();
      }
      catch (Exception exception)
      {
        logger.Log(LoggingLevel.WARN, exception.Message, exception);
        return default(T);
      }
    }

    /// <summary>The function's result; when it throws, the exception is logged as a warning and the result is the default.</summary>
    public static T CatchWarn<T>(this ILogger logger, Func<T> function) => logger.CatchSilent(function);

    /// <summary>Runs the action; an exception it throws is logged as a warning and goes no further.</summary>
    public static void CatchWarn(this ILogger logger, Action action) => logger.CatchSilent(action);

    /// <summary>Runs the action; an exception it throws goes no further, unlogged.</summary>
    public static void CatchIgnore(this ILogger logger, Action action)
    {
      try
      {
        action();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>As CatchSilent: the function's result, or the default when it throws.</summary>
    public static T CatchIgnore<T>(this ILogger logger, Func<T> function) => logger.CatchSilent(function);
  }
}
