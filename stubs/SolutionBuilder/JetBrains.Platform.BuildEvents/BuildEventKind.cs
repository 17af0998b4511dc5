// Stand-in for the platform's kinds of a build's logged events; an error is the default.
namespace JetBrains.Platform.BuildEvents
{
  public enum BuildEventKind
  {
    Error,
    Warning,
    Message
  }
}
