// Stand-in for the platform's entry of a file system scan: a file, or a folder on the way to one.
namespace JetBrains.Util.Caches
{
  public class FileSystemEntryInfo
  {
    public FileSystemEntryInfo(FileSystemPath path, bool isDirectory)
    {
      Path = path;
      IsDirectory = isDirectory;
    }

    public FileSystemPath Path { get; }

    public bool IsDirectory { get; }

    public bool IsFile => !IsDirectory;
  }
}
