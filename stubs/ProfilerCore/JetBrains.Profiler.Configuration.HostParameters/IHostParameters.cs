// Stand-in for the profiler's parameters of the host that runs a configuration.
namespace JetBrains.Profiler.Configuration.HostParameters
{
  public interface IHostParameters
  {
  }
}
