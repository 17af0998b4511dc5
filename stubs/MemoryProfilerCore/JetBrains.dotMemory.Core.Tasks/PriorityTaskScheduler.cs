// Stand-in for the memory profiler's scheduler of the model's computations by priority; the stand-in model computes on
// the calling thread.
namespace JetBrains.dotMemory.Core.Tasks
{
  public sealed class PriorityTaskScheduler : IPriorityTaskScheduler
  {
  }
}
