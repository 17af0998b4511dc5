// Stand-in for the platform's file system helpers that make files.
using System;
using System.IO;
using System.Text;

namespace JetBrains.Util
{
  public static class FileSystemDefinition
  {
    /// <summary>Makes a new file with a unique name and the extension in the folder (the temporary
    /// folder when null), writes the content into it, and returns its path.</summary>
    public static FileSystemPath CreateTemporaryFile(FileSystemPath folder, string extension, string content, Encoding encoding)
    {
      var directory = folder == null || folder.IsEmpty ? Path.GetTempPath() : folder.FullPath;
      var path = Path.Combine(directory, "tmp" + Guid.NewGuid().ToString("N") + extension);
      File.WriteAllText(path, content ?? "", encoding ?? new UTF8Encoding(false));
      return FileSystemPath.Parse(path);
    }
  }
}
