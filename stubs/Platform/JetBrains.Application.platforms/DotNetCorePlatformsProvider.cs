// Stand-in for the platform's provider of the .NET Core platforms: for the shell, the shared frameworks installed beside
// the dotnet host (DOTNET_ROOT, else /usr/share/dotnet or Program Files), each with its version and folder; none is
// particular to a solution. The .NET Standard platforms have a version and no folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.platforms
{
  public class DotNetCorePlatformsProvider
  {
    public DotNetCorePlatformsProvider(Lifetime lifetime)
    {
    }

    public virtual IReadOnlyCollection<PlatformInfo> GetPlatformsForSolution() => EmptyList<PlatformInfo>.Collection;

    public virtual IReadOnlyCollection<PlatformInfo> GetPlatformsForShell()
    {
      var root = System.Environment.GetEnvironmentVariable("DOTNET_ROOT");
      if (string.IsNullOrEmpty(root))
        root = Path.DirectorySeparatorChar == '/' ? "/usr/share/dotnet" : Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles), "dotnet");
      var shared = Path.Combine(root, "shared", "Microsoft.NETCore.App");
      if (!Directory.Exists(shared))
        return EmptyList<PlatformInfo>.Collection;
      return Directory.GetDirectories(shared)
        .Select(folder => Version.TryParse(Path.GetFileName(folder).Split('-')[0], out var version) ? new PlatformInfo(version, FileSystemPath.Parse(folder)) : null)
        .Where(platform => platform != null).ToList();
    }

    public static IReadOnlyCollection<PlatformInfo> GetNetStandardPlatforms() =>
      new[] {"1.0", "1.1", "1.2", "1.3", "1.4", "1.5", "1.6", "2.0", "2.1"}.Select(version => new PlatformInfo(Version.Parse(version), FileSystemPath.Empty)).ToList();
  }
}
