// Stand-in for the platform's logging of a failed assertion: an error with the message.
namespace JetBrains.Util
{
  public static class LoggerAssertionEx
  {
    public static void LogAssertion(this ILogger logger, string message) => logger.Log(LoggingLevel.ERROR, "Assertion failed: " + message);
  }
}
