// Stand-in for the task runner framework's result of a task.
namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public enum TaskResult
  {
    Success,
    Error,
    Exception
  }
}
