// Stand-in for the memory profiler's state folder of a workspace: what the model keeps between runs.
namespace JetBrains.dotMemory.Dal.Interface.Workspace.Structure
{
  public sealed class StateFolder : WorkspaceItem
  {
    public StateFolder(string relativePath) : base(relativePath)
    {
    }

    public WorkspaceCacheFolder CacheFolder() => new WorkspaceCacheFolder(Child("cache"));
  }
}
