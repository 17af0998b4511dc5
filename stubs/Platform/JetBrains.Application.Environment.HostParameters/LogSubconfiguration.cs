// Stand-in for the platform's subconfigurations of the host's logging (the stand-in keeps one log for all).
namespace JetBrains.Application.Environment.HostParameters
{
  public enum LogSubconfiguration
  {
    Default,
    Integration
  }
}
