// Stand-in for the platform's schedulers of a task host's main thread.
using System.Threading.Tasks;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Threading
{
  public static class TaskHostSchedulersEx
  {
    extension(ITaskHost host)
    {
      /// <summary>The scheduler of the main thread, whose tasks run under the guard of the model's changes.</summary>
      public TaskScheduler GuardedMainThreadScheduler => ITaskHostEx2.GetScheduler(host, Scheduling.MainGuard);

      /// <summary>The scheduler of the host's tasks off the main thread.</summary>
      public TaskScheduler Scheduler => ITaskHostEx2.GetScheduler(host, Scheduling.FreeThreaded);
    }
  }
}
