// Stand-in for the SDK helper's installed product: its installation folder and the installer's record of it.
using JetBrains.Application.BuildScript.Install;
using JetBrains.Util;

namespace JetBrains.Platform.SDK.Helper
{
  public class InstalledHost
  {
    public InstalledHost(FileSystemPath folder, InstalledHostDescription host)
    {
      Folder = folder;
      Host = host;
    }

    public FileSystemPath Folder { get; }

    public InstalledHostDescription Host { get; }
  }
}
