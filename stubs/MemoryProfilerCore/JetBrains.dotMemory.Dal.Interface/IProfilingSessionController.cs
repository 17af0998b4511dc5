// Stand-in for the memory profiler's control of a live profiling session from the model (taking snapshots, detaching);
// a session that the model only reads has none.
namespace JetBrains.dotMemory.Dal.Interface
{
  public interface IProfilingSessionController
  {
  }
}
