// Stand-in for the platform's installer data: the folders that installed files go under.
namespace JetBrains.Application.Install.InstallationData
{
  public enum InstallationTargetDirRoot
  {
    /// <summary>The product's installation folder.</summary>
    Products,

    /// <summary>The user's desktop.</summary>
    DesktopPerUser
  }
}
