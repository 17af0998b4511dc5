// Stand-in for the platform's storage helpers that open a file of a path as a stream.
using System.IO;

namespace JetBrains.Util.Storages
{
  public static class FileSystemPathStorageEx
  {
    /// <summary>Creates or truncates the file, for writing.</summary>
    public static Stream OpenFileForWriting(this FileSystemPath path) => new FileStream(path.FullPath, FileMode.Create, FileAccess.Write, FileShare.Read);

    public static Stream OpenFileForReading(this FileSystemPath path) => new FileStream(path.FullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
  }
}
