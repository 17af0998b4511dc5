using System;
using System.Diagnostics;
using System.Threading.Tasks;
using JetBrains.Application.Threading;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  public class TaskUtil
  {
    public static Task ExecuteWithDefaultScheduler(Action action)
    {
      // HideScheduler makes code inside the action see the default scheduler instead of the
      // caller's.
      var task = new Task(action, TaskCreationOptions.HideScheduler);
      // RunSynchronously runs the action inline when possible, so the returned task is normally
      // already completed.
      task.RunSynchronously(TaskScheduler.Default);
      return task;
    }

    public static Task<T> ExecuteWithDefaultScheduler<T>(Func<T> action)
    {
      var task = new Task<T>(action, TaskCreationOptions.HideScheduler);
      task.RunSynchronously(TaskScheduler.Default);
      return task;
    }

    [Obsolete("Use ExecuteWihDefaultScheduler.")]
    public static void ExecuteOnGuardedMainWithHiddenScheduler(Action action)
    {
      Task task = new Task(action, TaskCreationOptions.HideScheduler);
      // Runs on the guarded main-thread scheduler, and then the wait blocks until the action
      // finishes.
      task.RunSynchronously(Shell.Instance.GetComponent<IShellLocks>().Tasks.GuardedMainThreadScheduler);
      // well, this won't deadlock, as we ARE on Guarded scheduler, and we WILL hit thread slice boundary soon
      // however, I don't include this to the API, since we are oversubscribing Main.
      task.Wait();
    }
  }
}
