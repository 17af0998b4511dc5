/*
 * Picks the .NET SDK archive a test should fetch and reports whether it is a nightly build.
 * DeduceStable turns a target framework into a pinned SDK version through GetStableVersion, then
 * hands it to DeduceRelease. DeduceRelease and DeduceNightly turn the current OS and native
 * processor architecture into an archive file name. Each result lives in an immutable instance
 * built by the private constructor.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Interop.WinApi;
using JetBrains.Util;

namespace JetBrains.TestFramework.TestCompiler
{
  public sealed class DotNetSdkSource
  {
    /// <summary>
    /// Bit flags that may be combined; the default of 0 means neither behaviour is requested.
    /// </summary>
    [Flags] public enum Options : uint
    {
      /// <summary>
      /// Read only by GetStableVersion, to pin a per-framework SDK for some .NET Core targets.
      /// </summary>
      UseAppropriateVersion = 1 << 0,
      /// <summary>
      /// Read only on Windows AMD64, where it routes to the x86 archive instead of the x64 one.
      /// </summary>
      Prefer32Bit = 1 << 1
    }

    /// <summary>
    /// Every value it can return has a major version of at least 2, so DeduceStable never produces
    /// a legacy archive name.
    /// </summary>
    [Pure]
    [NotNull]
    private static JetSemanticVersion GetStableVersion(TestTargetFramework testTargetFramework, Options options)
    {
      // The framework is first grouped into a family; a family outside NetCoreApp, Net and Mono
      // throws.
      switch (testTargetFramework.ToPride())
      {
        case TestTargetFrameworkPride.NetCoreApp:
        {
          if ((options & Options.UseAppropriateVersion) != 0)
          {
            switch (testTargetFramework)
            {
              // These targets, and any NetCoreApp value not listed, fall through to the default
              // 3.1.100.
              case TestTargetFramework.NetCoreApp10:
              case TestTargetFramework.NetCoreApp11:
              case TestTargetFramework.NetCoreApp20:
                break;
              case TestTargetFramework.NetCoreApp21:
                return JetSemanticVersion.Parse("2.1.607");
              case TestTargetFramework.NetCoreApp22:
                return JetSemanticVersion.Parse("2.2.207");
              case TestTargetFramework.NetCoreApp30:
                return JetSemanticVersion.Parse("3.0.101");
            }
          }
          break;
        }
        // .NET Framework and Mono targets ignore the options and always get the default version.
        case TestTargetFrameworkPride.Net:
        case TestTargetFrameworkPride.Mono:
          break;
        default:
          throw new ArgumentOutOfRangeException(nameof(testTargetFramework), testTargetFramework, null);
      }
      
      return JetSemanticVersion.Parse("3.1.100");
    }

    [NotNull]
    [Pure]
    public static DotNetSdkSource DeduceStable(TestTargetFramework testTargetFramework, Options options = 0)
    {
      return DeduceRelease(GetStableVersion(testTargetFramework, options), options);
    }

    /// <summary>
    /// Example: version 2.1.607 on Linux AMD64 gives "dotnet-sdk-2.1.607-linux-x64.tar.gz" with
    /// IsNightly false.
    /// </summary>
    [NotNull]
    [Pure]
    public static DotNetSdkSource DeduceRelease([NotNull] JetSemanticVersion version, Options options = 0)
    {
      if (version == null) throw new ArgumentNullException(nameof(version));
      
      // A major version below 2 switches to the older "dotnet-dev-..." naming scheme.
      bool isLegacy = version.Major < 2;
      switch (PlatformUtil.RuntimePlatform)
      {
        case PlatformUtil.Platform.Linux:
          // Linux and macOS accept only AMD64; any other architecture throws
          // PlatformNotSupportedException.
          switch (ProcessorUtil.NativeArchitecture)
          {
            case ProcessorArchitecture.AMD64:
              return new DotNetSdkSource(
                isLegacy ? $"dotnet-dev-ubuntu.16.04-x64.{version}.tar.gz" : $"dotnet-sdk-{version}-linux-x64.tar.gz",
                false);
            default:
              throw new PlatformNotSupportedException();
          }
        case PlatformUtil.Platform.MacOsX:
          switch (ProcessorUtil.NativeArchitecture)
          {
            case ProcessorArchitecture.AMD64:
              return new DotNetSdkSource(
                isLegacy ? $"dotnet-dev-osx-x64.{version}.tar.gz" : $"dotnet-sdk-{version}-osx-x64.tar.gz",
                false);
            default:
              throw new PlatformNotSupportedException();
          }
        case PlatformUtil.Platform.Windows:
          switch (ProcessorUtil.NativeArchitecture)
          {
            case ProcessorArchitecture.X86:
              return new DotNetSdkSource(
                isLegacy ? $"dotnet-dev-win-x86.{version}.zip" : $"dotnet-sdk-{version}-win-x86.zip", false);
            case ProcessorArchitecture.AMD64:
              // The goto reuses the x86 branch, so an AMD64 machine with Prefer32Bit set gets the
              // win-x86 archive.
              if ((options & Options.Prefer32Bit) != 0)
                goto case ProcessorArchitecture.X86;
              return new DotNetSdkSource(
                isLegacy ? $"dotnet-dev-win-x64.{version}.zip" : $"dotnet-sdk-{version}-win-x64.zip", false);
            default:
              throw new PlatformNotSupportedException();
          }
        // An unrecognised OS throws ArgumentOutOfRangeException rather than
        // PlatformNotSupportedException.
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Builds names of the form
    /// "dotnet-sdk-latest-&lt;os&gt;-&lt;arch&gt;.&lt;stamp&gt;.&lt;ext&gt;" with IsNightly set,
    /// and follows the same platform and Prefer32Bit rules as DeduceRelease.
    /// </summary>
    [NotNull]
    [Pure]
    public static DotNetSdkSource DeduceNightly(DateTime date, Options options = 0)
    {
      // Only the calendar date is used; the time of day does not affect the name.
      string dateStamp = date.ToString("yyyyMMdd");
      ProcessorArchitecture architecture = ProcessorUtil.NativeArchitecture;
      switch (PlatformUtil.RuntimePlatform)
      {
        case PlatformUtil.Platform.Linux:
          switch (architecture)
          {
            case ProcessorArchitecture.AMD64:
              return new DotNetSdkSource("dotnet-sdk-latest-linux-x64." + dateStamp + ".tar.gz", true);
            default:
              throw new PlatformNotSupportedException();
          }
        case PlatformUtil.Platform.MacOsX:
          switch (architecture)
          {
            case ProcessorArchitecture.AMD64:
              return new DotNetSdkSource("dotnet-sdk-latest-osx-x64." + dateStamp + ".tar.gz", true);
            default:
              throw new PlatformNotSupportedException();
          }
        case PlatformUtil.Platform.Windows:
          switch (architecture)
          {
            case ProcessorArchitecture.X86:
              return new DotNetSdkSource("dotnet-sdk-latest-win-x86." + dateStamp + ".zip", true);
            case ProcessorArchitecture.AMD64:
              if ((options & Options.Prefer32Bit) != 0)
                goto case ProcessorArchitecture.X86;
              return new DotNetSdkSource("dotnet-sdk-latest-win-x64." + dateStamp + ".zip", true);
            default:
              throw new PlatformNotSupportedException();
          }
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Private, so instances come only from the three Deduce methods.
    /// </summary>
    private DotNetSdkSource([NotNull] string fileName, bool isNightly)
    {
      FileName = fileName ?? throw new ArgumentNullException(nameof(fileName));
      IsNightly = isNightly;
    }

    /// <summary>
    /// Holds just the composed archive name, never null.
    /// </summary>
    [NotNull]
    public readonly string FileName;

    public readonly bool IsNightly;
  }
}
