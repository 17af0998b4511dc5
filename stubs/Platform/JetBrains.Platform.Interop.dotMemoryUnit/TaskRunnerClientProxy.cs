// Stand-in for the memory unit-testing interop's proxy to the memory profiler server (a host, not rebuilt) that runs the
// test process and checks its memory around each test. No such server runs a process here: each call fails with a
// remoting ServerException, as when the server is not reachable.
using System.Collections.Generic;
using System.Runtime.Remoting;

namespace JetBrains.Platform.Interop.dotMemoryUnit
{
  public class TaskRunnerClientProxy
  {
    private TaskRunnerClientProxy()
    {
    }

    public static TaskRunnerClientProxy Create() => new TaskRunnerClientProxy();

    public void BeforeRunStarted(Dictionary<string, TaskDescription> taskDescriptions) => throw NoServer();

    public void AfterRunFinished() => throw NoServer();

    public void BeforeTaskStarted(string taskId) => throw NoServer();

    /// <summary>The result code, the replacement message, then the (channel, text) pairs of the task's output.</summary>
    public object[] AfterTaskFinished(string taskId, bool isFailed) => throw NoServer();

    private static ServerException NoServer() => new ServerException("No memory profiler server runs this process");
  }
}
