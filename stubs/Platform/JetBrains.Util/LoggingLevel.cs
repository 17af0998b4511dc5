// Stand-in for the platform's logging levels, most severe first.
namespace JetBrains.Util
{
  public enum LoggingLevel
  {
    OFF,
    FATAL,
    ERROR,
    WARN,
    INFO,
    VERBOSE,
    TRACE
  }
}
