// Stand-in for the platform's logger helpers of assertions and verbose tracing.
namespace JetBrains.Util
{
  public static class LoggerAssertEx
  {
    /// <summary>Logs an error with the message when the condition does not hold.</summary>
    public static void Assert(this ILogger logger, bool condition, string message)
    {
      if (!condition)
        logger.Log(LoggingLevel.ERROR, "Assertion failed: " + message);
    }

    public static void TraceVerbose(this ILogger logger, string message) => logger.Log(LoggingLevel.VERBOSE, message);

    public static void TraceVerbose(this ILogger logger, string format, params object[] args) =>
      logger.Log(LoggingLevel.VERBOSE, args.Length == 0 ? format : string.Format(format, args));
  }
}
