// Stand-in for the profiler's running instance under a measure controller.
namespace JetBrains.ProfilingInstance
{
  public interface IMeasureProfilingInstance
  {
  }
}
