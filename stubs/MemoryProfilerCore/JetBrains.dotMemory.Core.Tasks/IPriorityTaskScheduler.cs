// Stand-in for the memory profiler's scheduler of the model's computations by priority.
namespace JetBrains.dotMemory.Core.Tasks
{
  public interface IPriorityTaskScheduler
  {
  }
}
