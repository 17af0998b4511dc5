// Stand-in for the platform's file system helpers.
using System.IO;

namespace JetBrains.Util
{
  public static class FileSystemUtil
  {
    public static FileSystemPath GetCurrentDirectory() => FileSystemPath.Parse(Directory.GetCurrentDirectory());
  }
}
