// Stand-in for the platform's log listener: receives every record written at or above its level.
namespace JetBrains.Util.Logging
{
  public interface ILogEventListener
  {
    void OnLogEvent(LogEvent logEvent);
  }
}
