// Stand-in for the memory profiler's file of the workspace layout.
namespace JetBrains.dotMemory.Dal.Interface.Workspace.Structure
{
  public sealed class WorkspaceFile : WorkspaceItem
  {
    public WorkspaceFile(string relativePath) : base(relativePath)
    {
    }
  }
}
