// Stand-in for the memory profiler's workspace index as written in workspace.json.
using System.Collections.Generic;
using System.Linq;
using JetBrains.dotMemory.Dal.Interface.Workspace;

namespace JetBrains.dotMemory.Dal.Workspace
{
  public class JsonWorkspaceIndex : IWorkspaceIndex
  {
    public JsonWorkspaceIndex(string name, IEnumerable<JsonWsProfilingSession> sessions, int version = WorkspaceVersion.Current)
    {
      Name = name;
      Sessions = sessions.ToList();
      Version = version;
    }

    public string Name { get; }

    public int Version { get; }

    public IReadOnlyList<JsonWsProfilingSession> Sessions { get; }
  }
}
