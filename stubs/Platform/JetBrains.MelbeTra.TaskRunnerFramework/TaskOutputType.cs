// Stand-in for the task runner framework's stream of a task's output.
namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public enum TaskOutputType
  {
    STDOUT,
    STDERR
  }
}
