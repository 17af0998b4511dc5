// Stand-in for the platform's executor of a task with a progress window.
using System;
using JetBrains.Application.Progress;

namespace JetBrains.Application.UI.Progress
{
  public interface IUITaskExecutor : JetBrains.Application.Progress.ITaskExecutor
  {
    /// <summary>Runs the task with a progress indicator; false when it was cancelled.</summary>
    bool ExecuteTask(string title, TaskCancelable cancelable, Action<IProgressIndicator> task);
  }
}
