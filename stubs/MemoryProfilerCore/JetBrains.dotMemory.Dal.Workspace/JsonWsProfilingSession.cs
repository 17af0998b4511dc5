// Stand-in for the memory profiler's entry of a profiling session in the workspace index: the process and its
// snapshots.
using System.Collections.Generic;
using JetBrains.dotMemory.Dal.Interface;

namespace JetBrains.dotMemory.Dal.Workspace
{
  public class JsonWsProfilingSession
  {
    private readonly List<JsonWsSnapshot> mySnapshots = new List<JsonWsSnapshot>();

    public JsonWsProfilingSession(ProfilingSessionId id, string processName, int processId, string streamingStoragePath)
    {
      Id = id;
      ProcessName = processName;
      ProcessId = processId;
      StreamingStoragePath = streamingStoragePath;
    }

    public ProfilingSessionId Id { get; }

    public string ProcessName { get; set; }

    public int ProcessId { get; set; }

    public string StreamingStoragePath { get; set; }

    public IReadOnlyList<JsonWsSnapshot> Snapshots => mySnapshots;

    public void AddSnapshot(JsonWsSnapshot snapshot) => mySnapshots.Add(snapshot);
  }
}
