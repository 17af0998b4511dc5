// Stand-in for the platform's logging of a bracket: the message logged at the level when it opens and when the result
// is disposed.
using System;

namespace JetBrains.Util
{
  public static class LoggerUsingBracketEx
  {
    public static IDisposable UsingLogBracket(this ILogger logger, LoggingLevel level, string message)
    {
      logger.Log(level, message + " (begin)");
      return JetBrains.DataFlow.Disposable.CreateAction(() => logger.Log(level, message + " (end)"));
    }
  }
}
