// Stand-in for the profiler's extension of a profiling instance by a product.
namespace JetBrains.ProfilingInstance
{
  public interface ICustomProfilingViewer
  {
  }
}
