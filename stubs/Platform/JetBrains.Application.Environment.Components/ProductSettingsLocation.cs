// Stand-in for the platform's place of the product's own settings, created as a component: the folder not roamed with the
// user's profile is <user's local application data>/JetBrains/<product>/v<wave>.
using JetBrains.Application.BuildScript.Application;
using JetBrains.Util;

namespace JetBrains.Application.Environment.Components
{
  [ShellComponent]
  public class ProductSettingsLocation
  {
    private readonly HostInfo myHostInfo;

    public ProductSettingsLocation(HostInfo hostInfo)
    {
      myHostInfo = hostInfo;
    }

    /// <summary>The product's folder of settings that stay on this machine, for the product and its version; it may not exist yet.</summary>
    public FileSystemPath GetUserSettingsNonRoamingDir(ApplicationHostDetails details) =>
      FileSystemPath.Parse(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData))
        .Combine("JetBrains").Combine(myHostInfo.Name).Combine("v" + myHostInfo.Wave);
  }
}
