// Stand-in for the profiler's options of the core inside the profiled process.
namespace JetBrains.Profiler.Configuration.Options
{
  public interface ICoreOptions
  {
  }
}
