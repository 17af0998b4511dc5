// Stand-in for the platform's native path of a path: a path of this file system is its own.
namespace JetBrains.Util
{
  public static class FileSystemPathNativeEx
  {
    public static FileSystemPath ToNativeFileSystemPath(this FileSystemPath path) => path;
  }
}
