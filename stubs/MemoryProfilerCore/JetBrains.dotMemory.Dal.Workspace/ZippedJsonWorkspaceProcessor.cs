// Stand-in for the memory profiler's workspace file writer: a zip of workspace.json and of the files of the sessions
// and snapshots that the index names.
using System.IO;
using System.IO.Compression;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Dal.Interface.Workspace;
using JetBrains.dotMemory.Dal.Interface.Workspace.Structure;
using JetBrains.Util;

namespace JetBrains.dotMemory.Dal.Workspace
{
  public sealed class ZippedJsonWorkspaceProcessor : IWorkspaceExporter
  {
    private readonly CompressionLevel myCompressionLevel;

    /// <summary>Compressed entries, or stored ones.</summary>
    public ZippedJsonWorkspaceProcessor(bool compress)
    {
      myCompressionLevel = compress ? CompressionLevel.Optimal : CompressionLevel.NoCompression;
    }

    public void WriteIndexAndData(IWorkspaceIndex index, FileSystemPath workspaceFolder, FileSystemPath workspaceFile, IExecutionController executionController)
    {
      var root = WorkspaceStructure.Root();
      using (executionController.StartProgress(index.Sessions.Count + 1))
      using (var stream = workspaceFile.OpenStream(FileMode.Create, FileAccess.ReadWrite, FileShare.None))
      using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
      {
        var indexEntry = zip.CreateEntry((string) root.WorkspaceDotJson(), myCompressionLevel);
        using (var entryStream = indexEntry.Open())
          new JsonWorkspaceIndexSerializer().Serialize(index, entryStream);
        foreach (var session in index.Sessions)
        {
          var sessionFolder = workspaceFolder / (string) root.ProfilingSessionFolder(session.Id, null);
          if (!sessionFolder.ExistsDirectory)
            continue;
          foreach (var file in Directory.GetFiles(sessionFolder.FullPath, "*", SearchOption.AllDirectories))
          {
            var entryName = file.Substring(workspaceFolder.FullPath.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
            zip.CreateEntryFromFile(file, entryName, myCompressionLevel);
          }
        }
      }
    }
  }
}
