// Stand-in for the platform's file system helpers.
using System.IO;

namespace JetBrains.Util
{
  public static class FileSystemUtil
  {
    public static FileSystemPath GetCurrentDirectory() => FileSystemPath.Parse(Directory.GetCurrentDirectory());

    /// <summary>The nearest folder, the given one or one above it, that holds the item (a file or a folder at the
    /// relative path); Empty when none does.</summary>
    public static FileSystemPath GetDirectoryNameOfItemAbove(FileSystemPath directory, RelativePath item)
    {
      for (var folder = directory; !folder.IsNullOrEmpty(); folder = folder.Directory)
        if (folder.Combine(item).Exists != FileSystemPath.Existence.Missing)
          return folder;
      return FileSystemPath.Empty;
    }
  }
}
