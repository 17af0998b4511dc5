// Stand-in for the platform's manager of installed target platforms. The .NET Framework of a version is installed
// where its reference assemblies are: Mono's "<version>-api" folder, or the Reference Assemblies folder on Windows. The
// default platform is the running one.
using System;
using System.IO;
using JetBrains.Metadata.Utils;
using JetBrains.Util;

namespace JetBrains.Application.platforms
{
  [ShellComponent]
  public class PlatformManager : IPlatformManager
  {
    /// <summary>The platform of a target framework made of a framework and version (others are none).</summary>
    public PlatformInfo GetPlatformInfo(JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId targetFrameworkId) =>
      targetFrameworkId?.Identifier == null ? null : GetPlatformInfo(PlatformID.CreateFromName(targetFrameworkId.Identifier, targetFrameworkId.Version));

    private static readonly string ourRuntimeFolder = Path.GetDirectoryName(typeof(object).Assembly.Location);

    /// <summary>Null when the platform is not installed.</summary>
    public PlatformInfo GetPlatformInfo(PlatformID platformId)
    {
      if (platformId == null || platformId.Version == null || !FrameworkIdentifier.NetFramework.Equals(platformId.Identifier))
        return null;
      var version = platformId.Version.ToString();
      var referenceAssemblies = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
      foreach (var folder in new[]
               {
                 Path.Combine(Path.GetDirectoryName(ourRuntimeFolder), version + "-api"),
                 string.IsNullOrEmpty(referenceAssemblies) ? null : Path.Combine(referenceAssemblies, "Reference Assemblies", "Microsoft", "Framework", ".NETFramework", "v" + version)
               })
        if (folder != null && File.Exists(Path.Combine(folder, "mscorlib.dll")))
          return new PlatformInfo(platformId.Version, FileSystemPath.Parse(folder));
      return null;
    }

    public PlatformInfo GetDefaultPlatformInfo()
    {
      var runtime = typeof(object).Assembly.ImageRuntimeVersion.TrimStart('v');
      return new PlatformInfo(Version.Parse(runtime.Substring(0, runtime.LastIndexOf('.'))), FileSystemPath.Parse(ourRuntimeFolder));
    }
  }
}
