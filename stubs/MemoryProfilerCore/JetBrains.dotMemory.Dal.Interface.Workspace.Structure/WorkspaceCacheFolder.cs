// Stand-in for the memory profiler's cache folder of a workspace.
namespace JetBrains.dotMemory.Dal.Interface.Workspace.Structure
{
  public sealed class WorkspaceCacheFolder : WorkspaceItem
  {
    public WorkspaceCacheFolder(string relativePath) : base(relativePath)
    {
    }
  }
}
