// Stand-in for the profilers' group of background tasks that share a lifetime and a scheduler.
using System.Threading.Tasks;

namespace JetBrains.Common.Util.Tasks
{
  public interface IBackgroundTaskGroup
  {
    TaskScheduler Scheduler { get; }
  }
}
