// Stand-in for the platform's manager of the installed target platforms: the platform of a target framework.
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.Application.platforms
{
  public interface IPlatformManager
  {
    /// <summary>Null when the platform is not installed.</summary>
    PlatformInfo GetPlatformInfo(TargetFrameworkId targetFrameworkId);
  }
}
