// Stand-in for the memory profiler's workspace index: the workspace's name, format version and its sessions with their
// snapshots.
using System.Collections.Generic;
using JetBrains.dotMemory.Dal.Workspace;

namespace JetBrains.dotMemory.Dal.Interface.Workspace
{
  public interface IWorkspaceIndex
  {
    string Name { get; }

    int Version { get; }

    IReadOnlyList<JsonWsProfilingSession> Sessions { get; }
  }
}
