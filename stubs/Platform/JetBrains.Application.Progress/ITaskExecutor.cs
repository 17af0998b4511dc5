// Stand-in for the platform's executor of a long task with progress.
namespace JetBrains.Application.Progress
{
  public interface ITaskExecutor
  {
    /// <summary>Runs the named task with a progress indicator; false when it was cancelled.</summary>
    bool ExecuteTask(string name, TaskCancelable cancelable, System.Action<IProgressIndicator> task);
  }
}
