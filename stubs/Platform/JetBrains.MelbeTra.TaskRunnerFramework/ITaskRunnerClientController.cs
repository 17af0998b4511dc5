// Stand-in for the task runner framework's client controller: what the test process calls around the run and each
// task, so that a profiler can follow them; it may change a task's result and message when the task ends.
using System;

namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public interface ITaskRunnerClientController : IDisposable
  {
    void BeforeRunStarted();

    void AfterRunFinished();

    void BeforeTaskStarted(RemoteTask remoteTask);

    void AfterTaskFinished(RemoteTask remoteTask, ref string message, ref TaskResult taskResult);
  }
}
