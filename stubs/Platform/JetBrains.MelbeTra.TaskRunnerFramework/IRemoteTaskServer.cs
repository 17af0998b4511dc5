// Stand-in for the task runner framework's server side in the test process, which the runner's host hands in: the
// channel, and the output and exceptions of a task reported to the host.
namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public interface IRemoteTaskServer
  {
    IRemoteChannel RemoteChannel { get; }

    void TaskOutput(RemoteTask remoteTask, string text, TaskOutputType outputType);

    void TaskException(RemoteTask remoteTask, TaskException[] exceptions);
  }
}
