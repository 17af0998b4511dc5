// Stand-in for the project model's reading of a shared framework's name ("Microsoft.NETCore.App",
// "Microsoft.AspNetCore.App", ...) as the framework it targets; null for a name that is none.
using JetBrains.Metadata.Utils;

namespace JetBrains.ProjectModel.DotNetCore
{
  public static class DotNetCorePlatformDetectUtil
  {
    public static FrameworkIdentifier PlatformLikeStringToFrameworkIdentifier(string platform) =>
      platform != null && (platform.StartsWith("Microsoft.NETCore.", System.StringComparison.OrdinalIgnoreCase) ||
                           platform.StartsWith("Microsoft.AspNetCore.", System.StringComparison.OrdinalIgnoreCase) ||
                           platform.StartsWith("Microsoft.WindowsDesktop.", System.StringComparison.OrdinalIgnoreCase))
        ? new FrameworkIdentifier(".NETCoreApp")
        : null;
  }
}
