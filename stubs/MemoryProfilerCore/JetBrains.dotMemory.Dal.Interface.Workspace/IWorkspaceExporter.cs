// Stand-in for the memory profiler's writer of a workspace file from a workspace folder.
using JetBrains.Common.Util;
using JetBrains.Util;

namespace JetBrains.dotMemory.Dal.Interface.Workspace
{
  public interface IWorkspaceExporter
  {
    /// <summary>Writes the index and the files of the folder that it names into the workspace file.</summary>
    void WriteIndexAndData(IWorkspaceIndex index, FileSystemPath workspaceFolder, FileSystemPath workspaceFile, IExecutionController executionController);
  }
}
