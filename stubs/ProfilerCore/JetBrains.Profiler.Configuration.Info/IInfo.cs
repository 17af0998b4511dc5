// Stand-in for the profiler's kind of measurement of a configuration.
namespace JetBrains.Profiler.Configuration.Info
{
  public interface IInfo
  {
  }
}
