// Stand-in for the memory profiler's workspace folder: the index file workspace.json, a folder per profiling session
// and the state folder.
using JetBrains.dotMemory.Dal.Interface;

namespace JetBrains.dotMemory.Dal.Interface.Workspace.Structure
{
  public sealed class WorkspaceFolder : WorkspaceItem
  {
    public WorkspaceFolder() : base("")
    {
    }

    public WorkspaceFile WorkspaceDotJson() => new WorkspaceFile(Child("workspace.json"));

    /// <summary>The folder of the session, named by its id, or by the name when one is given.</summary>
    public ProfilingSessionFolder ProfilingSessionFolder(ProfilingSessionId sessionId, string name) =>
      new ProfilingSessionFolder(Child(name ?? sessionId.Guid.ToString("N")));

    public StateFolder StateFolder() => new StateFolder(Child("state"));
  }
}
