// Stand-in for the profiler's remote API: what a process tells its controller when it connects.
namespace JetBrains.Profiler.Windows.RemoteApi
{
  public class ConnectionInfo
  {
    public ConnectionInfo(int processId, string commandLine, bool isFirstProcess)
    {
      ProcessId = processId;
      CommandLine = commandLine;
      IsFirstProcess = isFirstProcess;
    }

    public int ProcessId { get; }

    public string CommandLine { get; }

    /// <summary>True for the process that the run started, false for the processes it starts in turn.</summary>
    public bool IsFirstProcess { get; }
  }
}
