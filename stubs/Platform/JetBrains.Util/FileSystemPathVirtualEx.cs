// Stand-in for the platform's conversion of a native path to a path of the (here native) virtual file system.
namespace JetBrains.Util
{
  public static class FileSystemPathVirtualEx
  {
    public static VirtualFileSystemPath ToVirtualFileSystemPath(this FileSystemPath path) => new VirtualFileSystemPath(path.FullPath);
  }
}
