// Stand-in for the memory profiler's workspace layout: its root, alone or placed in a folder on disk.
using JetBrains.dotMemory.Core.Structure;
using JetBrains.Util;

namespace JetBrains.dotMemory.Dal.Interface.Workspace.Structure
{
  public static class WorkspaceStructure
  {
    public static WorkspaceFolder Root() => new WorkspaceFolder();

    public static Rooted<WorkspaceFolder> Root(FileSystemPath folder) => new Rooted<WorkspaceFolder>(folder, Root());
  }
}
