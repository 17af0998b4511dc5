// Stand-in for the memory profiler's folder of a profiling session in the workspace: a folder per snapshot.
using System.Globalization;

namespace JetBrains.dotMemory.Dal.Interface.Workspace.Structure
{
  public sealed class ProfilingSessionFolder : WorkspaceItem
  {
    public ProfilingSessionFolder(string relativePath) : base(relativePath)
    {
    }

    public SnapshotFolder SnapshotFolder(int index) => new SnapshotFolder(Child(index.ToString("D4", CultureInfo.InvariantCulture)));
  }
}
