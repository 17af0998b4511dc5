// Stand-in for the profiler's profiling target of a configuration: what to launch or attach to.
namespace JetBrains.Profiler.Configuration
{
  public interface IArgument
  {
  }
}
