// Stand-in for the platform's helper that gives a special folder of the system as a path.
using System;

namespace JetBrains.Util
{
  public static class SpecialFolderEx
  {
    public static FileSystemPath ToFileSystemPath(this Environment.SpecialFolder folder) => FileSystemPath.Parse(Environment.GetFolderPath(folder, Environment.SpecialFolderOption.DoNotVerify));
  }
}
