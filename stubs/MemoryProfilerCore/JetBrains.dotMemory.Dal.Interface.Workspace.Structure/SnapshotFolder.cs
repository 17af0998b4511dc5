// Stand-in for the memory profiler's folder of a snapshot in the workspace: the snapshot's index file.
namespace JetBrains.dotMemory.Dal.Interface.Workspace.Structure
{
  public sealed class SnapshotFolder : WorkspaceItem
  {
    public SnapshotFolder(string relativePath) : base(relativePath)
    {
    }

    public WorkspaceFile IndexFile(string extensionWithDot) => new WorkspaceFile(Child("snapshot" + extensionWithDot));
  }
}
