// Stand-in for the platform's path in the virtual file system that both processes share.
using System;

namespace JetBrains.Util
{
  /// <summary>A path as its text; equal texts name one path.</summary>
  public sealed class VirtualFileSystemPath : IEquatable<VirtualFileSystemPath>
  {
    public VirtualFileSystemPath(string fullPath)
    {
      FullPath = fullPath;
    }

    public string FullPath { get; }

    /// <summary>The empty path, of what has no place on disk.</summary>
    public static readonly VirtualFileSystemPath Empty = new VirtualFileSystemPath("");

    /// <summary>The empty path of the context: there is one file system here, so the same for all.</summary>
    public static VirtualFileSystemPath GetEmptyPathFor(InteractionContext context) => Empty;

    /// <summary>Whether the path is this one or below it.</summary>
    public bool IsPrefixOf(VirtualFileSystemPath path) =>
      path != null && (path.FullPath == FullPath || path.FullPath.StartsWith(FullPath.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar));

    public bool Equals(VirtualFileSystemPath other) => other != null && FullPath == other.FullPath;

    public override bool Equals(object obj) => Equals(obj as VirtualFileSystemPath);

    public override int GetHashCode() => FullPath.GetHashCode();

    public override string ToString() => FullPath;

    /// <summary>The same path on this machine's file system, where both processes run.</summary>
    public FileSystemPath ToNativeFileSystemPath() => FileSystemPath.Parse(FullPath);

    public static implicit operator VirtualFileSystemPath(FileSystemPath path) => path == null ? null : new VirtualFileSystemPath(path.FullPath);

    public static implicit operator FileSystemPath(VirtualFileSystemPath path) => path?.ToNativeFileSystemPath();

    public string Name => ToNativeFileSystemPath().Name;

    /// <summary>The path of the text in the context; the empty path when the text is none.</summary>
    public static VirtualFileSystemPath ParseVirtualPathSafe(string path, InteractionContext context) => path.ParseVirtualPathSafe(context);

    /// <summary>The extension with its dot; empty without one.</summary>
    public string ExtensionWithDot => System.IO.Path.GetExtension(FullPath);

    public string ExtensionNoDot => ExtensionWithDot.TrimStart('.');

    public bool IsNullOrEmpty() => FullPath.Length == 0;

    public bool IsEmpty => FullPath.Length == 0;

    /// <summary>Whether the path is rooted (not relative to a folder).</summary>
    public bool IsAbsolute => System.IO.Path.IsPathRooted(FullPath);

    /// <summary>The folder of the path, its folder, and so on up to the root.</summary>
    public System.Collections.Generic.IEnumerable<VirtualFileSystemPath> GetParentDirectories()
    {
      for (var directory = System.IO.Path.GetDirectoryName(FullPath); !string.IsNullOrEmpty(directory); directory = System.IO.Path.GetDirectoryName(directory))
        yield return new VirtualFileSystemPath(directory);
    }

    public string NameWithoutExtension => System.IO.Path.GetFileNameWithoutExtension(FullPath);

    public VirtualFileSystemPath Directory => ToNativeFileSystemPath().Directory;

    public VirtualFileSystemPath Combine(string name) => ToNativeFileSystemPath().Combine(name);

    public bool ExistsFile => ToNativeFileSystemPath().ExistsFile;

    public void Delete() => ToNativeFileSystemPath().Delete();
  }
}
