// Stand-in for the platform's tasks of a task host made to be started later: the action runs (under the read lock of
// the shell's locks, when the properties say so) unless the lifetime has ended by then.
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Threading.Tasks
{
  public static class TaskHostCreateEx
  {
    /// <summary>The state is the action's; the properties say whether it runs under the shell's read lock.</summary>
    public static Task Create(this ITaskHost host, Lifetime lifetime, Action action, object state, TaskCreationOptions options, TaskJetProperties properties) =>
      new Task(() =>
      {
        if (!lifetime.IsAlive)
          return;
        if (properties != null && properties.UnderReadLock && ShellLocks.Shell is IShellLocks locks)
          using (locks.UsingReadLock())
            action();
        else
          action();
      }, CancellationToken.None, options);

    /// <summary>As above; the action does not run when the cancellation asks so by then.</summary>
    public static Task Create(this ITaskHost host, Lifetime lifetime, Action action, Func<bool> cancellation, TaskCreationOptions options,
      TaskJetProperties properties) =>
      host.Create(lifetime, () =>
      {
        if (!cancellation())
          action();
      }, (object) null, options, properties);

    /// <summary>Starts a task made above off the main thread.</summary>
    public static void Start(this ITaskHost host, Task task) => task.Start(ITaskHostEx2.GetScheduler(host, Scheduling.FreeThreaded));
  }
}
