// Stand-in for the platform's run of a task of the UI with its progress shown: the progress window is attached to the
// indicator while the task runs, on the UI thread or on a worker thread as the affinity says.
using System;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Progress
{
  public static class UITaskExecutorRun
  {
    /// <summary>Runs the task; false when it was cancelled.</summary>
    public static bool Run(TaskThreadAffinity affinity, Action<IProgressIndicator> task,
      Func<Lifetime, IProgressIndicatorModel, IntPtr> attachUi, ProgressIndicator indicator,
      System.Windows.Forms.IWin32Window owner, IThreading threading, WorkerThreadShop workerThreadShop, bool isModal)
    {
      using (var showing = new LifetimeDefinition())
      {
        attachUi?.Invoke(showing.Lifetime, indicator);
        if (affinity == TaskThreadAffinity.UIThread)
          task(indicator);
        else
          workerThreadShop.RunAndWait(indicator.TaskName ?? "UITaskExecutorRun", () => task(indicator));
      }
      return !indicator.IsCanceled;
    }
  }
}
