// Stand-in for the platform's logging level helpers.
namespace JetBrains.Util
{
  public static class LoggingLevelEx
  {
    /// <summary>Errors and fatal errors.</summary>
    public static bool IsSeriousError(LoggingLevel level) => level == LoggingLevel.ERROR || level == LoggingLevel.FATAL;
  }
}
