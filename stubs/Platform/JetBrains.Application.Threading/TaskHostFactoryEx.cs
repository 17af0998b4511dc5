// Stand-in for the platform's helpers of the application's task host that run tasks on pool threads: one action, and
// the factory of tasks (e.g. those that go on after others).
using System;
using System.Threading.Tasks;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Threading
{
  public static class TaskHostFactoryEx
  {
    /// <summary>Runs the action on a pool thread, unless the lifetime has ended by then.</summary>
    public static Task StartNew(this ITaskHost host, Lifetime lifetime, Action action) => host.StartNew(lifetime, Scheduling.FreeThreaded, action);

    /// <summary>Runs the function on a pool thread, unless the lifetime has ended by then; the task ends with its result.</summary>
    public static Task<T> StartNew<T>(this ITaskHost host, Lifetime lifetime, Func<T> function) => host.StartNew(lifetime, Scheduling.FreeThreaded, function);

    extension(ITaskHost host)
    {
      public TaskFactory Factory => new TaskFactory(ITaskHostEx2.GetScheduler(host, Scheduling.FreeThreaded));
    }
  }
}
