// Stand-in for the memory profiler's item of the workspace layout: a file or folder by its path inside the workspace
// folder.
using System.IO;

namespace JetBrains.dotMemory.Dal.Interface.Workspace.Structure
{
  public abstract class WorkspaceItem
  {
    protected WorkspaceItem(string relativePath)
    {
      RelativePath = relativePath;
    }

    /// <summary>The path inside the workspace folder; empty for the folder itself.</summary>
    public string RelativePath { get; }

    protected string Child(string name) => RelativePath.Length == 0 ? name : Path.Combine(RelativePath, name);

    public static explicit operator string(WorkspaceItem item) => item.RelativePath;

    public override string ToString() => RelativePath;
  }
}
