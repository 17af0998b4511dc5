// Stand-in for the platform's logging of an exception through the root logger.
using System;

namespace JetBrains.Util
{
  public static class ExceptionLogEx
  {
    public static void LogException(this Exception exception) => Logging.Logger.LogException(exception);
  }
}
