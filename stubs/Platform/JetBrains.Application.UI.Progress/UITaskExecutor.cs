// Stand-in for the platform's shell component that runs tasks with a progress window. Here no window is shown: a
// task runs on the calling thread, and a cancelled one ends with false.
using System;
using JetBrains.Application.Progress;

namespace JetBrains.Application.UI.Progress
{
  [ShellComponent]
  public class UITaskExecutor
  {
    public IUITaskExecutor FreeThreaded { get; } = new Executor();

    /// <summary>Runs a task on the main thread, as every task runs here.</summary>
    public IUITaskExecutor SingleThreaded => FreeThreaded;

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
