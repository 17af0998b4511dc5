// Stand-in for the installer's local paths: where products are installed for the user, one folder per installed product
// in <user's local application data>/JetBrains/Installations.
using JetBrains.Util;

namespace JetBrains.Application.Install.Installable
{
  public class LocalPaths
  {
    private LocalPaths(FileSystemPath installationsDir)
    {
      InstallationsDir = installationsDir;
    }

    public FileSystemPath InstallationsDir { get; }

    public static LocalPaths CreateLocalPathsPerUser() =>
      new LocalPaths(FileSystemPath.Parse(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData))
        .Combine("JetBrains").Combine("Installations"));
  }
}
