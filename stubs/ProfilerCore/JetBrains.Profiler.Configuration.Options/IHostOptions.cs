// Stand-in for the profiler's options of the host.
namespace JetBrains.Profiler.Configuration.Options
{
  public interface IHostOptions
  {
  }
}
