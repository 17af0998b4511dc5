// Stand-in for the platform's executor of a task that runs it at once, without showing its progress.
namespace JetBrains.Application.Progress
{
  public sealed class SimpleTaskExecutor : ITaskExecutor
  {
    public static readonly SimpleTaskExecutor Instance = new SimpleTaskExecutor();

    /// <summary>Runs the task now, with a progress indicator that shows nothing.</summary>
    public bool ExecuteTask(string name, TaskCancelable cancelable, System.Action<IProgressIndicator> task)
    {
      task(NullProgressIndicator.Create());
      return true;
    }
  }
}
