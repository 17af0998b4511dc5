// Stand-in for the platform's scheduler of tasks on the main thread under the read lock of the model.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JetBrains.Application.Threading.AsyncProcessing
{
  public class UIThreadWithReadLockScheduler : TaskScheduler
  {
    private readonly IShellLocks myLocks;

    public UIThreadWithReadLockScheduler(IShellLocks locks)
    {
      myLocks = locks;
    }

    protected override void QueueTask(Task task) => myLocks.Dispatcher.BeginInvoke("UIThreadWithReadLockScheduler", () =>
    {
      using (myLocks.UsingReadLock())
        TryExecuteTask(task);
    });

    protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;

    protected override IEnumerable<Task> GetScheduledTasks() => new Task[0];
  }
}
