// Stand-in for the profiler's manager of profiling hosts (the processes that launch and attach the core).
namespace JetBrains.Profiler
{
  public interface IHostManager
  {
  }
}
