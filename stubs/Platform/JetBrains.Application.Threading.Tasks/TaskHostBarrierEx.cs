// Stand-in for the platform's barrier of background jobs made on a task host.
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Threading.Tasks
{
  public static class TaskHostBarrierEx
  {
    /// <summary>The progress and the two flags are for reading only.</summary>
    public static TaskBarrier CreateBarrier(this ITaskHost host, Lifetime lifetime, object progress, bool throwOnCancel, bool waitOnDispose,
      TaskCreationOptions options) =>
      new TaskBarrier(lifetime, options);
  }
}
