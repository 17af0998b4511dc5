// Stand-in for the platform's layout of log records into text.
namespace JetBrains.Util.Logging
{
  public interface ILayout
  {
    string Format(LogEvent logEvent);
  }
}
