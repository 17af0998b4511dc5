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

    public bool Equals(VirtualFileSystemPath other) => other != null && FullPath == other.FullPath;

    public override bool Equals(object obj) => Equals(obj as VirtualFileSystemPath);

    public override int GetHashCode() => FullPath.GetHashCode();

    public override string ToString() => FullPath;
  }
}
