// Stand-in for the coverage tool's logging helpers: each exception that an aggregate holds is logged.
using System;
using JetBrains.Util;

namespace JetBrains.dotCover.Shared.Logging
{
  public static class AggregatedExceptionLoggerEx
  {
    /// <summary>Logs the exceptions, as errors unless silently (then as warnings); nothing for none.</summary>
    public static void LogAggregatedException(this ILogger logger, AggregateException exception, bool silently = false)
    {
      if (exception == null)
        return;
      foreach (var inner in exception.Flatten().InnerExceptions)
        logger.Log(silently ? LoggingLevel.WARN : LoggingLevel.ERROR, inner.Message, inner);
    }
  }
}
