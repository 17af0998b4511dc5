// Stand-in for the task runner framework's exception of a task as it is sent to the runner's host: type, message and stack trace as text.
using System;

namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  [Serializable]
  public class TaskException
  {
    public TaskException(string type, string message, string stackTrace)
    {
      Type = type;
      Message = message;
      StackTrace = stackTrace;
    }

    public string Type { get; }

    public string Message { get; }

    public string StackTrace { get; }
  }
}
