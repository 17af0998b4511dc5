// Stand-in for the platform's file system path: an absolute path to a file or folder.
using System.IO;

namespace JetBrains.Util
{
  public class FileSystemPath : IPath
  {
    /// <summary>The text as given; a relative path keeps it to be combined with a folder later.</summary>
    private readonly string myText;

    private FileSystemPath(string fullPath, string text = null)
    {
      FullPath = fullPath;
      myText = text ?? fullPath;
    }

    public string FullPath { get; }

    public static readonly FileSystemPath Empty = new FileSystemPath("");

    public bool IsEmpty => FullPath.Length == 0;

    /// <summary>False for a path parsed from relative text.</summary>
    public bool IsAbsolute => Path.IsPathRooted(myText);

    public static FileSystemPath Parse(string path)
    {
      return new FileSystemPath(Path.GetFullPath(path), path);
    }

    /// <summary>The strategy only decides how the text is shared in memory; the path is the same.</summary>
    public static FileSystemPath Parse(string path, FileSystemPathInternStrategy internStrategy) => Parse(path);

    /// <summary>As above, for callers that name the strategy <c>strategy</c>; a relative path is taken in the folder given.</summary>
    public static FileSystemPath Parse(string path, FileSystemPathInternStrategy strategy, FileSystemPath relativeTo = null) =>
      relativeTo == null ? Parse(path) : ParseRelativelyTo(path, relativeTo);

    /// <summary>The text the path was parsed from, relative when it was given so.</summary>
    internal string Text => myText;

    /// <summary>As TryParse; the strategy only decides how the text is shared in memory.</summary>
    public static FileSystemPath TryParse(string path, FileSystemPathInternStrategy internStrategy) => TryParse(path);

    /// <summary>Empty for null, empty or malformed text.</summary>
    public static FileSystemPath TryParse(string path)
    {
      if (string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        return Empty;
      try
      {
        return Parse(path);
      }
      catch (System.Exception)
      {
        return Empty;
      }
    }

    /// <summary>The folder that holds the file or folder; Empty for a root, and for a single name parsed from relative text.</summary>
    public FileSystemPath Directory => TryParse(Path.GetDirectoryName(IsAbsolute ? FullPath : myText));

    /// <summary>The same as Directory.</summary>
    public FileSystemPath Parent => Directory;

    /// <summary>The path as the file system APIs take it.</summary>
    public string FileAccessPath => FullPath;

    public FileSystemPath Combine(FileSystemPath relative) => Combine(relative.myText);

    public FileSystemPath Combine(RelativePath relative) => Combine(relative.ToString());

    public enum Existence
    {
      Missing,
      File,
      Directory
    }

    public Existence Exists => File.Exists(FullPath) ? Existence.File : System.IO.Directory.Exists(FullPath) ? Existence.Directory : Existence.Missing;

    public override string ToString() => FullPath;

    public override bool Equals(object obj) => obj is FileSystemPath other && other.FullPath == FullPath;

    public override int GetHashCode() => FullPath.GetHashCode();

    public string NameWithoutExtension => Path.GetFileNameWithoutExtension(FullPath);

    public string Name => Path.GetFileName(FullPath);

    /// <summary>The extension without its dot: "csproj" for "a.csproj".</summary>
    public string ExtensionNoDot => Path.GetExtension(FullPath).TrimStart('.');

    public bool ExistsFile => File.Exists(FullPath);

    public bool ExistsDirectory => System.IO.Directory.Exists(FullPath);

    /// <summary>The last write time of the file or folder, in whole microseconds: the precision at which
    /// Mono sets it, so that a time read from one path and set on another reads back equal.</summary>
    public System.DateTime FileModificationTimeUtc
    {
      get
      {
        var time = ExistsDirectory ? System.IO.Directory.GetLastWriteTimeUtc(FullPath) : File.GetLastWriteTimeUtc(FullPath);
        return new System.DateTime(time.Ticks - time.Ticks % 10, System.DateTimeKind.Utc);
      }
      set
      {
        if (ExistsDirectory)
          System.IO.Directory.SetLastWriteTimeUtc(FullPath, value);
        else
          File.SetLastWriteTimeUtc(FullPath, value);
      }
    }

    public FileSystemPath Combine(string name) => Parse(Path.Combine(FullPath, name));

    public static FileSystemPath operator /(FileSystemPath path, RelativePath relative) => path.Combine(relative.ToString());

    public static FileSystemPath operator /(FileSystemPath path, string name) => path.Combine(name);

    /// <summary>The same path with the text appended to its last name.</summary>
    public FileSystemPath AddSuffix(string suffix) => Parse(FullPath + suffix);

    /// <summary>The folder's own files that match the mask; none when the folder does not exist.</summary>
    public System.Collections.Generic.IList<FileSystemPath> GetChildFiles(string mask, PathSearchFlags flags)
    {
      if (!ExistsDirectory)
        return new FileSystemPath[0];
      var option = (flags & PathSearchFlags.RecurseIntoSubdirectories) != 0 ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
      return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.IO.Directory.GetFiles(FullPath, mask, option), Parse));
    }

    /// <summary>Creates the folder and the folders above it that are missing; returns the folder.</summary>
    public FileSystemPath CreateDirectory()
    {
      System.IO.Directory.CreateDirectory(FullPath);
      return this;
    }

    /// <summary>Moves the file or folder to the new path.</summary>
    public void Move(FileSystemPath destination)
    {
      if (ExistsDirectory)
        System.IO.Directory.Move(FullPath, destination.FullPath);
      else
        File.Move(FullPath, destination.FullPath);
    }

    /// <summary>Deletes the file, or the folder with all it holds; nothing when neither exists.</summary>
    public void Delete()
    {
      if (ExistsDirectory)
        System.IO.Directory.Delete(FullPath, true);
      else if (ExistsFile)
        File.Delete(FullPath);
    }

    public byte[] ReadAllBytes() => File.ReadAllBytes(FullPath);

    public FileStream OpenStream(FileMode mode, FileAccess access, FileShare share) => new FileStream(FullPath, mode, access, share);

    public void DeleteFile() => File.Delete(FullPath);

    /// <summary>Creates a new empty file with a random name in this folder; it is deleted when the lifetime ends.</summary>
    public FileSystemPath CreateTemporaryFile(JetBrains.Lifetimes.Lifetime lifetime, string extensionWithDot, string prefix)
    {
      var path = Combine(prefix + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + extensionWithDot);
      using (new FileStream(path.FullPath, FileMode.CreateNew)) { }
      lifetime.OnTermination(path.DeleteFile);
      return path;
    }

    public void ReadStream(System.Action<Stream> action)
    {
      using (var stream = File.OpenRead(FullPath))
        action(stream);
    }

    public void WriteAllBytes(byte[] bytes) => File.WriteAllBytes(FullPath, bytes);

    public void WriteAllText(string text) => File.WriteAllText(FullPath, text);

    /// <summary>The path of the text, taken relative to the folder when it is not absolute; Empty for malformed text.</summary>
    public static FileSystemPath ParseRelativelyTo(string path, FileSystemPath folder)
    {
      if (string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        return Empty;
      return Path.IsPathRooted(path) ? Parse(path) : folder.Combine(path);
    }

    public static bool operator ==(FileSystemPath left, FileSystemPath right) => ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));

    public static bool operator !=(FileSystemPath left, FileSystemPath right) => !(left == right);

    /// <summary>The extension with its dot: ".csproj" for "a.csproj"; empty when there is none.</summary>
    public string ExtensionWithDot => Path.GetExtension(FullPath);

    /// <summary>The same path with the extension (given with its dot) in place of its own.</summary>
    public FileSystemPath ChangeExtension(string extensionWithDot) => Parse(Path.ChangeExtension(FullPath, extensionWithDot));

    /// <summary>The folder's own files that match the mask; none when the folder does not exist.</summary>
    public System.Collections.Generic.IList<FileSystemPath> GetChildFiles(string mask) => GetChildFiles(mask, default(PathSearchFlags));

    /// <summary>The folder's own subfolders that match the mask; none when the folder does not exist.</summary>
    public System.Collections.Generic.IList<FileSystemPath> GetChildDirectories(string mask)
    {
      if (!ExistsDirectory)
        return new FileSystemPath[0];
      return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.IO.Directory.GetDirectories(FullPath, mask), Parse));
    }

    /// <summary>The files and folders in the folder.</summary>
    public System.Collections.Generic.IList<FileSystemPath> GetDirectoryEntries() =>
      System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.IO.Directory.GetFileSystemEntries(FullPath), Parse));

    /// <summary>The files and folders in the folder whose names match the mask.</summary>
    public System.Collections.Generic.IList<FileSystemPath> GetDirectoryEntries(string mask) =>
      System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.IO.Directory.GetFileSystemEntries(FullPath, mask), Parse));

    /// <summary>Deletes the folder, which must be empty.</summary>
    public void DeleteDirectoryNonRecursive() => System.IO.Directory.Delete(FullPath, false);

    public System.DateTime FileLastAccessedTimeUtc => ExistsDirectory ? System.IO.Directory.GetLastAccessTimeUtc(FullPath) : File.GetLastAccessTimeUtc(FullPath);

    public System.DateTime FileCreationTimeUtc => ExistsDirectory ? System.IO.Directory.GetCreationTimeUtc(FullPath) : File.GetCreationTimeUtc(FullPath);

    public long GetFileLength() => new FileInfo(FullPath).Length;

    public void WriteAllText(string text, System.Text.Encoding encoding) => File.WriteAllText(FullPath, text, encoding);

    /// <summary>Creates or truncates the file, for writing, shared with no one.</summary>
    public Stream OpenFileForWritingExclusive() => new FileStream(FullPath, FileMode.Create, FileAccess.Write, FileShare.None);

    /// <summary>Creates or truncates the file, for writing.</summary>
    public Stream OpenFileForWriting() => new FileStream(FullPath, FileMode.Create, FileAccess.Write, FileShare.Read);

    /// <summary>Moves the file; with forceOverwrite a file at the target is replaced.</summary>
    public void MoveFile(FileSystemPath destination, bool forceOverwrite)
    {
      if (forceOverwrite && File.Exists(destination.FullPath))
        File.Delete(destination.FullPath);
      File.Move(FullPath, destination.FullPath);
    }

    /// <summary>True when this folder holds the path, however deep; a path holds itself.</summary>
    public bool IsPrefixOf(FileSystemPath path)
    {
      var folder = FullPath.TrimEnd(Path.DirectorySeparatorChar);
      return path.FullPath == folder || path.FullPath.StartsWith(folder + Path.DirectorySeparatorChar);
    }

    /// <summary>As ConvertToRelativePath: the path from the base folder to this one.</summary>
    public RelativePath MakeRelativeTo(FileSystemPath basePath) => ConvertToRelativePath(basePath);

    /// <summary>The path from the folder to this one, with ".." where it leaves the folder; a path parsed from relative
    /// text is relative already, and stays as it was written.</summary>
    public RelativePath ConvertToRelativePath(FileSystemPath folder)
    {
      if (!IsAbsolute)
        return RelativePath.Parse(myText);
      var from = folder.FullPath.Split(new[] {Path.DirectorySeparatorChar}, System.StringSplitOptions.RemoveEmptyEntries);
      var to = FullPath.Split(new[] {Path.DirectorySeparatorChar}, System.StringSplitOptions.RemoveEmptyEntries);
      var common = 0;
      while (common < from.Length && common < to.Length && from[common] == to[common])
        common++;
      var names = System.Linq.Enumerable.Concat(System.Linq.Enumerable.Repeat("..", from.Length - common), System.Linq.Enumerable.Skip(to, common));
      return RelativePath.Parse(string.Join(Path.DirectorySeparatorChar.ToString(), names));
    }

    /// <summary>True for text rooted at the current drive but naming none ("\folder" on Windows); never elsewhere.</summary>
    public bool IsRelativeToDriveRoot() =>
      Path.DirectorySeparatorChar == '\\' && myText.Length > 0 && (myText[0] == '\\' || myText[0] == '/') && !myText.StartsWith(@"\\");
  }
}
