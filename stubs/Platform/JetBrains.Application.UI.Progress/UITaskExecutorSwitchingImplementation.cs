// Stand-in for the platform's solution executor of tasks with a progress window over an owner: no window is shown here, a
// task runs on the calling thread, and a cancelled one ends with false.
using System;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;

namespace JetBrains.Application.UI.Progress
{
  [SolutionComponent]
  public class UITaskExecutorSwitchingImplementation
  {
    public IUITaskExecutor CreateExecutor(object owner = null) => new Executor();

    /// <summary>An executor of tasks on the thread named; the stand-in runs each task at once, where it is asked for.</summary>
    public IUITaskExecutor CreateExecutor(TaskThreadAffinity affinity, object owner) => new Executor();

    private sealed class Executor : IUITaskExecutor
    {
      public bool ExecuteTask(string title, TaskCancelable cancelable, Action<IProgressIndicator> task)
      {
        try
        {
          task(NullProgressIndicator.Create());
          return true;
        }
        catch (OperationCanceledException) when (cancelable == TaskCancelable.Yes)
        {
          return false;
        }
      }
    }
  }
}
