// Stand-in for the platform's helpers of paths: a path made absolute against a folder, and the check that a path is.
using System;

namespace JetBrains.Util
{
  public static class IPathEx
  {
    public static FileSystemPath AssertAbsolute(this FileSystemPath path) =>
      path.IsAbsolute ? path : throw new InvalidOperationException($"The path {path} is not absolute.");

    /// <summary>The path, when it is absolute, else the path under the folder.</summary>
    public static FileSystemPath MakeAbsoluteBasedOn(this FileSystemPath path, FileSystemPath folder) =>
      path.IsAbsolute ? path : folder.Combine(path.ToString());
  }
}
