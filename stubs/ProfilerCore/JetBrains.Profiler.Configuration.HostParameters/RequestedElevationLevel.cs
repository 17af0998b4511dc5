// Stand-in for the profiler's elevation (administrator rights) that a host asks for.
namespace JetBrains.Profiler.Configuration.HostParameters
{
  public enum RequestedElevationLevel
  {
    None
  }
}
