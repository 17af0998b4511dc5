// Stand-in for the platform's scheduler of a task host's main thread whose tasks run outside the guard of the model's
// changes.
using System.Threading.Tasks;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Threading
{
  public static class TaskHostUnguardedSchedulerEx
  {
    extension(ITaskHost host)
    {
      public TaskScheduler UnguardedMainThreadScheduler => ITaskHostEx2.GetScheduler(host, Scheduling.MainDispatcher);
    }
  }
}
