// Stand-in for the platform's order of a host's initialization steps: lower levels first.
namespace JetBrains.Application.Environment.HostParameters
{
  public enum HostInitLevels
  {
    Platform,
    UserCode
  }
}
