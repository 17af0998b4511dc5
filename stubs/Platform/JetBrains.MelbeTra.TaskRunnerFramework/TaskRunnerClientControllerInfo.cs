// Stand-in for the task runner framework's description of the client controller that the test process loads: its type.
using System;

namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public sealed class TaskRunnerClientControllerInfo
  {
    public TaskRunnerClientControllerInfo(Type type)
    {
      Type = type;
    }

    public Type Type { get; }
  }
}
