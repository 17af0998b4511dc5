// Stand-in for the platform's executor of the UI's tasks with their progress shown, on the thread the affinity says,
// owned by a window.
using System;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Progress
{
  public class UITaskExecutorRuns : ITaskExecutor
  {
    private readonly TaskThreadAffinity myAffinity;
    private readonly IThreading myThreading;
    private readonly WorkerThreadShop myWorkerThreadShop;
    private readonly System.Windows.Forms.IWin32Window myOwner;
    private readonly Action<Lifetime, IProgressIndicatorModel> myAttachUi;

    public UITaskExecutorRuns(TaskThreadAffinity affinity, IThreading threading, IUIApplicationSimple application,
      IWindowsHookManager windowsHookManager, WorkerThreadShop workerThreadShop, System.Windows.Forms.IWin32Window owner,
      Action<Lifetime, IProgressIndicatorModel> attachUi)
    {
      myAffinity = affinity;
      myThreading = threading;
      myWorkerThreadShop = workerThreadShop;
      myOwner = owner;
      myAttachUi = attachUi;
    }

    public bool ExecuteTask(string name, TaskCancelable cancelable, Action<IProgressIndicator> task)
    {
      using (var running = new LifetimeDefinition())
      {
        var indicator = new ProgressIndicator(running.Lifetime) {TaskName = name};
        return UITaskExecutorRun.Run(myAffinity, task, (lifetime, model) =>
        {
          myAttachUi(lifetime, model);
          return IntPtr.Zero;
        }, indicator, myOwner, myThreading, myWorkerThreadShop, true);
      }
    }
  }
}
