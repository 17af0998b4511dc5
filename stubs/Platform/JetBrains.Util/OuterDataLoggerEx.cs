// Stand-in for the platform's logger helper that runs code whose failures come from outside data.
using System;

namespace JetBrains.Util
{
  public static class OuterDataLoggerEx
  {
    /// <summary>Runs the action; an exception it throws is logged as an error and goes no further.</summary>
    public static void CatchAsOuterDataError(this ILogger logger, Action action)
    {
      try
      {
        action();
      }
      catch (Exception exception)
      {
        logger.LogOuterDataException(exception);
      }
    }
  }
}
