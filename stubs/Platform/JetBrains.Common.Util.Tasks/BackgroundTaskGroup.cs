// Stand-in for the profilers' group of background tasks of the process: set up once, with a lifetime and a scheduler.
using System.Threading.Tasks;

namespace JetBrains.Common.Util.Tasks
{
  public sealed class BackgroundTaskGroup : IBackgroundTaskGroup
  {
    private BackgroundTaskGroup(TaskScheduler scheduler)
    {
      Scheduler = scheduler;
    }

    public static IBackgroundTaskGroup Current { get; private set; }

    public TaskScheduler Scheduler { get; }

    public static void Initialize(AsyncLifetime lifetime, TaskScheduler scheduler)
    {
      var group = new BackgroundTaskGroup(scheduler);
      Current = group;
      lifetime.Lifetime.OnTermination(() =>
      {
        if (Current == group)
          Current = null;
      });
    }
  }
}
