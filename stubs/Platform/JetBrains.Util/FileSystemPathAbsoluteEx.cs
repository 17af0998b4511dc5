// Stand-in for the platform's making of a path absolute against a folder.
namespace JetBrains.Util
{
  public static class FileSystemPathAbsoluteEx
  {
    /// <summary>The path itself when it is absolute, else the path within the folder.</summary>
    public static FileSystemPath ToAbsolutePath(this FileSystemPath path, FileSystemPath folder) =>
      path.IsAbsolute ? path : folder.Combine(path);
  }
}
