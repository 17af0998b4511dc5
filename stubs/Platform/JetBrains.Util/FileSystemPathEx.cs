// Stand-in for the platform's file system path helpers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace JetBrains.Util
{
  public static class FileSystemPathEx
  {
    public static bool IsNullOrEmpty(this FileSystemPath path) => path == null || path.IsEmpty;

    /// <summary>The full path, in double quotes when it holds a space or a quote; "null" for none.</summary>
    public static string QuoteIfNeeded(this FileSystemPath path) => (path?.FullPath).QuoteIfNeeded();

    /// <summary>The root of the path: "/" here, the drive on Windows.</summary>
    public static FileSystemPath GetRootDir(this FileSystemPath path) => FileSystemPath.Parse(System.IO.Path.GetPathRoot(path.FullPath));

    /// <summary>The folders above the path, the nearest first.</summary>
    public static IEnumerable<FileSystemPath> GetParentDirectories(this FileSystemPath path)
    {
      for (var parent = path.Directory; !parent.IsEmpty; parent = parent.Directory)
        yield return parent;
    }

    /// <summary>The relative path in the special folder.</summary>
    public static FileSystemPath Combine(Environment.SpecialFolder folder, RelativePath relative) =>
      FileSystemPath.Parse(Environment.GetFolderPath(folder)).Combine(relative);

    /// <summary>The file the assembly was loaded from.</summary>
    public static FileSystemPath GetPath(this Assembly assembly) => FileSystemPath.Parse(assembly.Location);
  
    /// <summary>The nearest folder, the path's own or one above it, that holds the file; Empty when none does.</summary>
    public static FileSystemPath TryGetDirectoryNameOfFileAbove(this FileSystemPath path, RelativePath file)
    {
      for (var folder = path; !folder.IsNullOrEmpty(); folder = folder.Directory)
        if (folder.Combine(file).ExistsFile)
          return folder;
      return FileSystemPath.Empty;
    }

    public static bool IsNullOrEmpty(this RelativePath path) => path == null || path.IsEmpty;

    public static string QuoteIfNeeded(this RelativePath path) => path.ToString().QuoteIfNeeded();

    public static System.IO.FileAttributes GetAttributes(this FileSystemPath path) => System.IO.File.GetAttributes(path.FullPath);

    public static void SetAttributes(this FileSystemPath path, System.IO.FileAttributes attributes) => System.IO.File.SetAttributes(path.FullPath, attributes);

    /// <summary>The folder's own files.</summary>
    public static IList<FileSystemPath> GetChildFiles(this FileSystemPath path) => path.GetChildFiles("*");

    /// <summary>The path of the file or folder of the short name (no folders in it) in this folder.</summary>
    public static FileSystemPath CombineWithShortName(this FileSystemPath path, string shortName) =>
      shortName.IndexOfAny(new[] {System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar}) < 0
        ? path.Combine(shortName)
        : throw new ArgumentException($"{shortName} is not a short name.", nameof(shortName));

    /// <summary>Clears the read-only attribute of a file that exists.</summary>
    public static void EnsureWritable(this FileSystemPath path)
    {
      if (path.ExistsFile && (path.GetAttributes() & System.IO.FileAttributes.ReadOnly) != 0)
        path.SetAttributes(path.GetAttributes() & ~System.IO.FileAttributes.ReadOnly);
    }

    /// <summary>Opens the file for reading while others may read it but not write it.</summary>
    public static System.IO.Stream OpenFileForReadingDenyWrite(this FileSystemPath path) =>
      new System.IO.FileStream(path.FullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

    /// <summary>The path with each name as the file system spells it, where the names exist (they may differ in case
    /// on a file system that ignores case); the path as it is where they do not.</summary>
    public static FileSystemPath TryGetCaseSensitivePath(this FileSystemPath path)
    {
      if (path.IsNullOrEmpty() || path.Exists == FileSystemPath.Existence.Missing)
        return path;
      var parent = path.Directory;
      if (parent.IsNullOrEmpty())
        return path;
      var actualParent = parent.TryGetCaseSensitivePath();
      var name = System.Linq.Enumerable.FirstOrDefault(System.IO.Directory.EnumerateFileSystemEntries(actualParent.FullPath),
        entry => string.Equals(System.IO.Path.GetFileName(entry), path.Name, StringComparison.Ordinal))
        ?? System.Linq.Enumerable.FirstOrDefault(System.IO.Directory.EnumerateFileSystemEntries(actualParent.FullPath),
        entry => string.Equals(System.IO.Path.GetFileName(entry), path.Name, StringComparison.OrdinalIgnoreCase));
      return name == null ? path : FileSystemPath.Parse(name);
    }

    /// <summary>A file: URI of an absolute path; a relative URI of a relative one.</summary>
    public static Uri ToUri(this FileSystemPath path) => path.IsAbsolute ? new Uri(path.FullPath, UriKind.Absolute) : new Uri(path.FullPath, UriKind.Relative);

    /// <summary>The file's text, in the encoding its byte order mark tells, else in the given one (UTF-8 when none).</summary>
    /// <summary>The file's whole text, its encoding found from its byte order mark (UTF-8 without one).</summary>
    public static string ReadAllText(this FileSystemPath path) => System.IO.File.ReadAllText(path.FullPath);

    public static ReadTextResult ReadAllText2(this FileSystemPath path, System.Text.Encoding encoding = null)
    {
      using (var reader = new System.IO.StreamReader(path.FullPath, encoding ?? System.Text.Encoding.UTF8, true))
      {
        var text = reader.ReadToEnd();
        return new ReadTextResult(text, reader.CurrentEncoding);
      }
    }

    /// <summary>The folder's files and folders that match the mask, with those of its subfolders when the flags ask,
    /// without folders when the flags say so.</summary>
    public static IList<FileSystemPath> GetChildren(this FileSystemPath path, string mask, PathSearchFlags flags)
    {
      if (!path.ExistsDirectory)
        return new FileSystemPath[0];
      var option = (flags & PathSearchFlags.RecurseIntoSubdirectories) != 0 ? System.IO.SearchOption.AllDirectories : System.IO.SearchOption.TopDirectoryOnly;
      var entries = (flags & PathSearchFlags.ExcludeDirectories) != 0
        ? System.IO.Directory.EnumerateFiles(path.FullPath, mask ?? "*", option)
        : System.IO.Directory.EnumerateFileSystemEntries(path.FullPath, mask ?? "*", option);
      return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(entries, FileSystemPath.Parse));
    }

    /// <summary>Deletes what the folder holds (except the paths given), keeping the folder.</summary>
    public static void CleanUpChildren(FileSystemPath folder, ICollection<FileSystemPath> except)
    {
      foreach (var entry in folder.GetChildren("*", default(PathSearchFlags)))
        if (except == null || !except.Contains(entry))
          entry.Delete();
    }

    /// <summary>Copies the folder's content into the target folder, subfolders kept, except the files given; an
    /// existing file is replaced when told.</summary>
    public static void CopyDirectory(this FileSystemPath source, FileSystemPath target, bool overwrite, ICollection<FileSystemPath> except = null)
    {
      target.CreateDirectory();
      foreach (var entry in System.IO.Directory.EnumerateFileSystemEntries(source.FullPath))
      {
        var from = FileSystemPath.Parse(entry);
        if (except != null && except.Contains(from))
          continue;
        var to = target.Combine(from.Name);
        if (from.ExistsDirectory)
          from.CopyDirectory(to, overwrite, except);
        else
          System.IO.File.Copy(from.FullPath, to.FullPath, overwrite);
      }
    }

    public static void CopyFile(this FileSystemPath source, FileSystemPath target, bool overwrite) => System.IO.File.Copy(source.FullPath, target.FullPath, overwrite);

    /// <summary>The path from the folder to this one.</summary>
    public static RelativePath MakeRelativeTo(this FileSystemPath path, FileSystemPath folder) => path.ConvertToRelativePath(folder);

    /// <summary>The path relative to the folder; null for a null path.</summary>
    public static RelativePath TryMakeRelativeTo(this FileSystemPath path, FileSystemPath folder) => path?.ConvertToRelativePath(folder);
}
}
