// Stand-in for the platform's strategy that initializes a container's components in parallel.
using JetBrains.Lifetimes;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Components
{
  /// <summary>Initializes the components in parallel, as tasks of the given priority (the container that does so is the
  /// host's).</summary>
  public sealed class AsyncParallelLifecycleInitializationStrategy : IInitializationStrategy
  {
    public AsyncParallelLifecycleInitializationStrategy(Lifetime lifetime, ITaskHost tasks, IAsyncComposeManager asyncComposeManager, TaskPriority priority)
    {
      Priority = priority;
    }

    public TaskPriority Priority { get; }
  }
}
