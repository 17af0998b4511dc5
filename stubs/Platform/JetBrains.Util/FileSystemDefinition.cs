// Stand-in for the platform's file system helpers that read paths and make files.
using System;
using System.IO;
using System.Text;

namespace JetBrains.Util
{
  public static class FileSystemDefinition
  {
    /// <summary>The path of the text, absolute or relative.</summary>
    public static FileSystemPath Parse(string path) => FileSystemPath.Parse(path);

    /// <summary>The path of the text; empty for a text that is no path.</summary>
    public static FileSystemPath TryParse(string path) => FileSystemPath.TryParse(path) ?? FileSystemPath.Empty;

    /// <summary>Makes a new file with a unique name and the extension in the folder (the temporary
    /// folder when null), writes the content into it, and returns its path.</summary>
    public static FileSystemPath CreateTemporaryFile(FileSystemPath folder, string extension, string content, Encoding encoding)
    {
      var directory = folder == null || folder.IsEmpty ? Path.GetTempPath() : folder.FullPath;
      var path = Path.Combine(directory, "tmp" + Guid.NewGuid().ToString("N") + extension);
      File.WriteAllText(path, content ?? "", encoding ?? new UTF8Encoding(false));
      return FileSystemPath.Parse(path);
    }
  
    /// <summary>How paths of this file system compare: by case on Unix, without it on Windows.</summary>
    public static StringComparison PathStringComparison => Path.DirectorySeparatorChar == '/' ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

    /// <summary>The characters that no path may hold.</summary>
    public static char[] InvalidPathChars => Path.GetInvalidPathChars();

    public static FileSystemPath GetTempPath() => FileSystemPath.Parse(Path.GetTempPath());

    /// <summary>Makes a new empty folder with a unique name in the folder (the temporary folder when null).</summary>
    public static FileSystemPath CreateTemporaryDirectory(FileSystemPath folder)
    {
      var directory = folder == null || folder.IsEmpty ? Path.GetTempPath() : folder.FullPath;
      var path = Path.Combine(directory, "tmp" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(path);
      return FileSystemPath.Parse(path);
    }

    /// <summary>Makes a new empty folder, named by the prefix and a unique part, in the folder (the temporary folder when
    /// null).</summary>
    public static FileSystemPath CreateTemporaryDirectory(FileSystemPath folder, string prefix)
    {
      var directory = folder == null || folder.IsEmpty ? Path.GetTempPath() : folder.FullPath;
      return FileSystemPath.Parse(Path.Combine(directory, (prefix ?? "tmp") + Guid.NewGuid().ToString("N"))).CreateDirectory();
    }

    /// <summary>Makes a new empty file with a unique name and the extension in the folder.</summary>
    public static FileSystemPath CreateTemporaryFile(FileSystemPath folder, string extension) => CreateTemporaryFile(folder, extension, "", null);
      /// <summary>Makes a new empty file, named by the prefix and a unique part, with the extension, in the folder (the
    /// temporary folder when null).</summary>
    public static FileSystemPath CreateTemporaryFile(FileSystemPath folder, string extension, string prefix)
    {
      var directory = folder == null || folder.IsEmpty ? Path.GetTempPath() : folder.FullPath;
      var path = Path.Combine(directory, (prefix ?? "tmp") + Guid.NewGuid().ToString("N") + extension);
      File.WriteAllBytes(path, new byte[0]);
      return FileSystemPath.Parse(path);
    }

    /// <summary>A new empty file as above, deleted when the lifetime ends.</summary>
    public static FileSystemPath CreateTemporaryFile(JetBrains.Lifetimes.Lifetime lifetime, FileSystemPath folder, string extension, string prefix = null)
    {
      var file = CreateTemporaryFile(folder, extension, prefix);
      lifetime.OnTermination(file.Delete);
      return file;
    }

    /// <summary>A new empty folder, named by the prefix and a unique part, in the folder (the temporary folder when
    /// null), deleted with what it holds when the lifetime ends.</summary>
    public static FileSystemPath CreateTemporaryDirectory(JetBrains.Lifetimes.Lifetime lifetime, FileSystemPath folder, string prefix)
    {
      var directory = folder == null || folder.IsEmpty ? Path.GetTempPath() : folder.FullPath;
      var path = FileSystemPath.Parse(Path.Combine(directory, (prefix ?? "tmp") + Guid.NewGuid().ToString("N"))).CreateDirectory();
      lifetime.OnTermination(path.Delete);
      return path;
    }
}

}
