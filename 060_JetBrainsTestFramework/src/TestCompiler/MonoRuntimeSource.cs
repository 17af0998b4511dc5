/*
 * Chooses the Mono runtime archive to download for a target framework, the host platform and the
 * processor architecture. DeduceStable looks up a pinned version per Mono framework and platform,
 * then DeduceRelease turns that version and the architecture into the archive file name.
 * Frameworks that are not Mono produce null rather than a source.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Interop.WinApi;
using JetBrains.Util;
using JetBrains.Util.Extension;

namespace JetBrains.TestFramework.TestCompiler
{
  /// <summary>
  /// Instances are made only through the static deduction methods, as the constructor is private.
  /// </summary>
  public sealed class MonoRuntimeSource
  {
    [NotNull] public readonly string FileName;

    private MonoRuntimeSource([NotNull] string fileName)
    {
      FileName = fileName ?? throw new ArgumentNullException(nameof(fileName));
    }

    /// <summary>
    /// Returns null for .NET Framework and .NET Core targets, which need no Mono runtime. For each
    /// Mono target it returns a pinned version that depends on the host platform, and it throws for
    /// any other platform or framework.
    /// </summary>
    [CanBeNull]
    private static JetBrains.Util.JetSemanticVersion GetStableVersion(TestTargetFramework testTargetFramework)
    {
      switch (testTargetFramework.ToPride())
      {
        case TestTargetFrameworkPride.NetFramework:
        case TestTargetFrameworkPride.NetCore:
          return null;

        case TestTargetFrameworkPride.Mono:
          switch (testTargetFramework)
          {
            case TestTargetFramework.Mono510:
              switch (PlatformUtil.RuntimePlatform)
              {
                case PlatformUtil.Platform.MacOsX:
                  return JetSemanticVersion.Parse("5.10.1.57-20190724");
                case PlatformUtil.Platform.Linux:
                  return JetSemanticVersion.Parse("5.10.1.47-20190724");
                case PlatformUtil.Platform.Windows:
                  return JetSemanticVersion.Parse("5.10.1.57-20190724");
                default:
                  throw new PlatformNotSupportedException();
              }
              
            case TestTargetFramework.Mono514:
              switch (PlatformUtil.RuntimePlatform)
              {
                case PlatformUtil.Platform.MacOsX:
                  return JetSemanticVersion.Parse("5.14.0.177-20190724");
                case PlatformUtil.Platform.Linux:
                  return JetSemanticVersion.Parse("5.14.0.177-20190724");
                case PlatformUtil.Platform.Windows:
                  return JetSemanticVersion.Parse("5.14.0.177-20190724");
                default:
                  throw new PlatformNotSupportedException();
              }

            case TestTargetFramework.Mono520:
              switch (PlatformUtil.RuntimePlatform)
              {
                case PlatformUtil.Platform.MacOsX:
                  return JetSemanticVersion.Parse("5.20.1.22-20190724");
                case PlatformUtil.Platform.Linux:
                  return JetSemanticVersion.Parse("5.20.1.19-20190724");
                case PlatformUtil.Platform.Windows:
                  return JetSemanticVersion.Parse("5.20.1.22-20190724");
                default:
                  throw new PlatformNotSupportedException();
              }

            case TestTargetFramework.Mono60:
              switch (PlatformUtil.RuntimePlatform)
              {
                case PlatformUtil.Platform.MacOsX:
                  return JetSemanticVersion.Parse("6.0.0.313-20190724");
                case PlatformUtil.Platform.Linux:
                  return JetSemanticVersion.Parse("6.0.0.313-20190724");
                case PlatformUtil.Platform.Windows:
                  return JetSemanticVersion.Parse("6.0.0.313-20190724");
                default:
                  throw new PlatformNotSupportedException();
              }
            
            default:
              throw new ArgumentOutOfRangeException(nameof(testTargetFramework), testTargetFramework, null);
          }

        default:
          throw new ArgumentOutOfRangeException(nameof(testTargetFramework), testTargetFramework, null);
      }
    }

    [CanBeNull]
    public static MonoRuntimeSource DeduceStable(TestTargetFramework testTargetFramework, ProcessorArchitecture architecture)
    {
      var version = GetStableVersion(testTargetFramework);

      return version != null ? DeduceRelease(version, architecture) : null;
    }

    /// <summary>
    /// Builds "mono-minrt-{version}-{rid}" with .tar.gz on Linux and macOS and .zip on Windows.
    /// Linux and macOS accept only Amd64, and Windows accepts Intel or Amd64, so Intel on Windows
    /// gives a name ending in "-win-x86.zip".
    /// </summary>
    [NotNull]
    public static MonoRuntimeSource DeduceRelease(
      [NotNull] JetSemanticVersion version,
      ProcessorArchitecture architecture)
    {
      if (version == null) throw new ArgumentNullException(nameof(version));

      switch (PlatformUtil.RuntimePlatform)
      {
        case PlatformUtil.Platform.Linux:
          switch (architecture)
          {
            case ProcessorArchitecture.Amd64:
              return new MonoRuntimeSource($"mono-minrt-{version}-linux-x64.tar.gz");
            default:
              throw new PlatformNotSupportedException();
          }

        case PlatformUtil.Platform.MacOsX:
          switch (architecture)
          {
            case ProcessorArchitecture.Amd64:
              return new MonoRuntimeSource($"mono-minrt-{version}-osx-x64.tar.gz");
            default:
              throw new PlatformNotSupportedException();
          }

        case PlatformUtil.Platform.Windows:
          switch (architecture)
          {
            case ProcessorArchitecture.Intel:
              return new MonoRuntimeSource($"mono-minrt-{version}-win-x86.zip");
            case ProcessorArchitecture.Amd64:
              return new MonoRuntimeSource($"mono-minrt-{version}-win-x64.zip");
            default:
              throw new PlatformNotSupportedException();
          }

        // A host platform other than the three above throws, with no parameter name attached.
        default:
          throw new ArgumentOutOfRangeException();
      }
    }
  }
}
