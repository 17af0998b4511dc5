// Stand-in for the platform's helpers of tasks.
using System.Threading.Tasks;
using JetBrains.Util.Logging;

namespace JetBrains.Threading
{
  public static class TaskEx
  {
    /// <summary>Lets the task run on without waiting for it; a fault it ends with is logged.</summary>
    public static void NoAwait(this Task task) => task.ContinueWith(done => Logger.LogException(done.Exception), TaskContinuationOptions.OnlyOnFaulted);
  }
}
