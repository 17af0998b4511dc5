// Stand-in for the platform's logger of one level that is there only when the level is on: the caller logs through it
// with ?. and builds no message otherwise.
namespace JetBrains.Util
{
  public static class LoggerWhenTraceEx
  {
    /// <summary>Null unless tracing is on.</summary>
    public static LevelLogger WhenTrace(this ILogger logger) => logger.IsEnabled(LoggingLevel.TRACE) ? new LevelLogger(logger, LoggingLevel.TRACE) : null;

    public sealed class LevelLogger
    {
      private readonly ILogger myLogger;
      private readonly LoggingLevel myLevel;

      internal LevelLogger(ILogger logger, LoggingLevel level)
      {
        myLogger = logger;
        myLevel = level;
      }

      public void Log(string message) => myLogger.Log(myLevel, message);
    }
  }
}
