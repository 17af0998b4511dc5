/*
 * Builds a test solution into a self-contained published app with a downloaded .NET SDK, and can
 * pair the output with a downloaded Mono runtime. Compile validates its inputs and the solution's
 * NuGet config, then fetches the SDK and Mono archives through DownloadAndExtract. It copies the
 * solution directory to a temporary mirror and runs "dotnet publish" on the copy, writing into an
 * output directory. Results are cached per instance by SDK and Mono archive, solution, framework,
 * architecture and configuration, and are reused while the output directory still exists.
 * Extracted tools are kept in the persistent tools cache, in folders named by a hash of their
 * download URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using JetBrains.Annotations;
using JetBrains.Build.Helpers.Msbuild;
using JetBrains.Diagnostics;
using JetBrains.Interop.Unix;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Utils;
using JetBrains.Util;
using JetBrains.Util.dataStructures;
using JetBrains.Util.Logging;
using NuGet.Configuration;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.Versioning;

namespace JetBrains.TestFramework.TestCompiler
{
  public sealed class DotNetTestCodeCompiler
  {
    /// <summary>
    /// Base names of the executables looked up inside the extracted SDK and Mono archives.
    /// </summary>
    public const string ProcessName_Dotnet = "dotnet";
    public const string ProcessName_Mono = "mono-sgen";

    [NotNull] private static readonly ILogger ourLogger = Logger.GetLogger(typeof(DotNetTestCodeCompiler));

    /// <summary>
    /// Windows file names are case-insensitive, so one spelling is enough there; elsewhere each
    /// common casing is probed separately.
    /// </summary>
    [NotNull] private static readonly IEnumerable<string> ourAllNuGetConfigNames =
      PlatformUtil.IsRunningUnderWindows
        ? new[] {"nuget.config"}
        : new[] {"nuget.config", "NuGet.config", "NuGet.Config"};

    [NotNull] private const string DefaultNuGetConfigName = "nuget.config";

    /// <summary>
    /// Owns the temporary output directories, which therefore outlive a single Compile call and are
    /// deleted only when this lifetime ends.
    /// </summary>
    [NotNull] private readonly Lifetime myLifetime;

    /// <summary>
    /// Key is SDK archive name joined with the Mono archive name, solution file, framework,
    /// architecture and configuration.
    /// </summary>
    [NotNull]
    private readonly Dictionary<Tuple<string, FileSystemPath, TestTargetFramework,
      ProcessorArchitecture, InvokeMsbuild.WellKnownConfiguration>, CompileResult> myCache =
        new Dictionary<Tuple<string, FileSystemPath, TestTargetFramework,
          ProcessorArchitecture, InvokeMsbuild.WellKnownConfiguration>, CompileResult>();

    public DotNetTestCodeCompiler([NotNull] Lifetime lifetime)
    {
      myLifetime = lifetime;
    }

    [NotNull]
    public DotNetSdkResult GetDotNetSdk([NotNull] DotNetSdkSource dotNetSdkSource)
    {
      if (dotNetSdkSource == null) throw new ArgumentNullException(nameof(dotNetSdkSource));

      var dotNetFile = DownloadAndExtractDotNetSdk(dotNetSdkSource.FileName);

      return new DotNetSdkResult(dotNetFile);
    }

    [NotNull]
    public MonoRuntimeResult GetMonoRuntime([NotNull] MonoRuntimeSource monoRuntimeSource)
    {
      var monoFile = DownloadAndExtractMonoRuntime(monoRuntimeSource.FileName);

      return new MonoRuntimeResult(monoFile);
    }

    /// <summary>
    /// Picks the stable SDK and Mono archives for the framework. For a non-Mono framework the Mono
    /// source is null, so no Mono runtime is attached to the result.
    /// </summary>
    [NotNull]
    public CompileResult Compile([NotNull] FileSystemPath solutionFile, TestTargetFramework testTargetFramework,
      ProcessorArchitecture architecture,
      InvokeMsbuild.WellKnownConfiguration configuration = InvokeMsbuild.WellKnownConfiguration.Release,
      bool enableMsBuildBinaryLog = false)
    {
      return Compile(DotNetSdkSource.DeduceStable(testTargetFramework), MonoRuntimeSource.DeduceStable(testTargetFramework, architecture), solutionFile, testTargetFramework, architecture, configuration, enableMsBuildBinaryLog);
    }

    [NotNull]
    public CompileResult Compile(
      [NotNull] DotNetSdkSource dotNetSdkSource,
      [CanBeNull] MonoRuntimeSource monoRuntimeSource,
      [NotNull] FileSystemPath solutionFile,
      TestTargetFramework testTargetFramework,
      ProcessorArchitecture architecture,
      InvokeMsbuild.WellKnownConfiguration configuration = InvokeMsbuild.WellKnownConfiguration.Release,
      bool enableMsBuildBinaryLog = false)
    {
      if (dotNetSdkSource == null) throw new ArgumentNullException(nameof(dotNetSdkSource));
      // A Mono target has no runtime to run under unless a Mono archive is given.
      if (testTargetFramework.ToPride() == TestTargetFrameworkPride.Mono && monoRuntimeSource == null) throw new ArgumentException(nameof(monoRuntimeSource));
      // Only concrete configurations are accepted, because the value is passed to "dotnet publish
      // -c" by name.
      if (configuration == InvokeMsbuild.WellKnownConfiguration.Build) throw new ArgumentException(nameof(configuration));

      // The two archive names are joined with a separator, so the key still differs by SDK when
      // Mono is absent; a null Mono name interpolates as empty, giving e.g. "sdk.zip|".
      var key = new Tuple<string, FileSystemPath, TestTargetFramework,
        ProcessorArchitecture, InvokeMsbuild.WellKnownConfiguration>(dotNetSdkSource.FileName + "|" + monoRuntimeSource?.FileName, solutionFile, testTargetFramework, architecture, configuration);

      CompileResult compileResult;
      // The lock guards only the dictionary lookup and the later store; the build itself runs
      // outside it.
      lock (myCache)
      {
        compileResult = myCache.TryGetValue(key);
      }

      // A cached result is reused only while its output directory exists; otherwise the solution
      // is built again and the entry is overwritten.
      if (compileResult != null && compileResult.OutputDir.ExistsDirectory) return compileResult;

      if (!solutionFile.ExistsFile) throw new FileNotFoundException($"{solutionFile.QuoteIfNeeded()} is required");

      var solutionDir = solutionFile.Directory;

      // Any stops at the first existing config that passes the checks. A config that exists but is
      // malformed throws from CheckNuGetConfig instead of letting the next name be tried.
      var nuGetConfigExistsIn = ourAllNuGetConfigNames.Any(x => CheckNuGetConfig(solutionDir / x, dotNetSdkSource.IsNightly));
      if (!nuGetConfigExistsIn) throw new FileNotFoundException($"{(solutionDir / DefaultNuGetConfigName).QuoteIfNeeded()} is required");

      var dotNetExecutable = DownloadAndExtractDotNetSdk(dotNetSdkSource.FileName);

      var monoExecutable = monoRuntimeSource != null ? DownloadAndExtractMonoRuntime(monoRuntimeSource.FileName) : null;

      // Created under the compiler's lifetime rather than the inner one, so the published output
      // survives this method and stays valid for the cached result.
      var outputDir = FileSystemDefinition.CreateTemporaryDirectory(myLifetime, null, $"{nameof(DotNetTestCodeCompiler)}_Output");

      // The inner lifetime ends when the lambda returns or throws, which removes the solution
      // mirror in both cases.
      Lifetime.Using(lifetime =>
      {
        var solutionMirror = FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, $"{nameof(DotNetTestCodeCompiler)}_SolutionMirror");

        // The publish runs against this copy, so restore and build intermediates are written into
        // the mirror and deleted with it, not into the source solution directory.
        FileSystemPathEx.CopyDirectory(solutionDir, solutionMirror, true);

        var targetFramework = testTargetFramework.ToCompileTargetFrameworkName();
        // Yields e.g. "publish -o <out> --self-contained true -c Release -f <tfm> -r win-x64
        // -p:JB_TargetFramework=<tfm> <mirror>/<solution>"; the framework name is passed both as
        // -f and as an MSBuild property.
        var commandLine = new CommandLineBuilderJet()
            .AppendSwitch("publish")
            .AppendSwitch("-o")
            .AppendFileName(outputDir)
            .AppendSwitch("--self-contained")
            .AppendSwitch("true")
            .AppendSwitch("-c")
            .AppendSwitch(configuration.ToString())
            .AppendSwitch("-f")
            .AppendSwitch(targetFramework)
            .AppendSwitch("-r")
            .AppendSwitch(GetDotnetRuntimeIdentifier(architecture, testTargetFramework))
            .AppendSwitch("-p:JB_TargetFramework=" + targetFramework)
            .AppendFileName(solutionMirror / solutionFile.Name)
          ;

        if (enableMsBuildBinaryLog)
        {
          // This file gets no lifetime, so it stays on disk after the build and can be inspected;
          // the warning logs its path.
          var binaryLog = FileSystemDefinition.CreateTemporaryFile(null, ".binlog");
          commandLine.AppendParameterWithQuoting("-bl:" + binaryLog.FullPath);
          ourLogger.Warn("Enabled the msbuild binary log file {0}", binaryLog.QuoteIfNeeded());
        }

        // With multilevel lookup off, the host does not search global install locations for SDKs
        // or runtimes, so the build uses only the downloaded SDK.
        var environmentVariables = new Dictionary<string, string>
        {
          {"DOTNET_SKIP_FIRST_TIME_EXPERIENCE", "1"},
          {"DOTNET_MULTILEVEL_LOOKUP", "0"},
        };
        // The process is allowed 15 minutes. A nonzero exit code throws, so nothing is cached and
        // the output directory stays until the compiler's lifetime ends.
        var exitCode = dotNetExecutable.InvokeChildProcessIntoLogger(commandLine, LoggingLevel.INFO, TimeSpan.FromMinutes(15), environmentVariables: environmentVariables);
        if (exitCode != 0)
        {
          throw new InvalidOperationException($"Failed to publish test application with exit code {exitCode}");
        }
      });

      lock (myCache)
      {
        myCache[key] = compileResult = new CompileResult(outputDir, monoExecutable);
      }

      return compileResult;
    }

    /// <summary>
    /// Location of a published test app plus the optional Mono runtime needed to launch it.
    /// </summary>
    public sealed class CompileResult
    {
      [NotNull] public readonly FileSystemPath OutputDir;
      [CanBeNull] public readonly FileSystemPath MonoExecutable;

      public CompileResult([NotNull] FileSystemPath outputDir, [CanBeNull] FileSystemPath monoExecutable)
      {
        OutputDir = outputDir ?? throw new ArgumentNullException(nameof(outputDir));
        MonoExecutable = monoExecutable;
      }

      /// <summary>
      /// Rewrites a launch so it runs under Mono when one is attached. For example, /out/app.exe
      /// with ["-x"] becomes the Mono executable with [/out/app.exe, -x]; without Mono, the inputs
      /// are returned unchanged.
      /// </summary>
      [NotNull]
      public Tuple<FileSystemPath, IEnumerable<string>> UpdateExecutableAndArguments(
        [NotNull] FileSystemPath executable, [NotNull] IEnumerable<string> arguments)
      {
        if (executable == null) throw new ArgumentNullException(nameof(executable));
        if (arguments == null) throw new ArgumentNullException(nameof(arguments));

        return MonoExecutable != null
          ? Tuple.Create(MonoExecutable, new[] {executable.FullPath}.Concat(arguments))
          : Tuple.Create(executable, arguments);
      }

      /// <summary>
      /// Same rewrite as the path-based overload, but on plain strings; the Mono executable is
      /// returned as its full path.
      /// </summary>
      [NotNull]
      public Tuple<string, IEnumerable<string>> UpdateExecutableAndArguments(
        [NotNull] string executable, [NotNull] IEnumerable<string> arguments)
      {
        if (executable == null) throw new ArgumentNullException(nameof(executable));
        if (arguments == null) throw new ArgumentNullException(nameof(arguments));

        return MonoExecutable != null
          ? Tuple.Create(MonoExecutable.FullPath, new[] {executable}.Concat(arguments))
          : Tuple.Create(executable, arguments);
      }
    }

    public sealed class DotNetSdkResult
    {
      [NotNull]
      public readonly FileSystemPath DotNetExecutable;

      public DotNetSdkResult([NotNull] FileSystemPath dotNetExecutable)
      {
        DotNetExecutable = dotNetExecutable ?? throw new ArgumentNullException(nameof(dotNetExecutable));
      }
    }

    public sealed class MonoRuntimeResult
    {
      [NotNull]
      public readonly FileSystemPath MonoExecutable;

      public MonoRuntimeResult([NotNull] FileSystemPath monoExecutable)
      {
        MonoExecutable = monoExecutable ?? throw new ArgumentNullException(nameof(monoExecutable));
      }
    }

    /// <summary>
    /// Returns false only when the file is absent. A file that exists either passes every check or
    /// throws FormatException, which stops the Any search in Compile.
    /// </summary>
    private static bool CheckNuGetConfig([NotNull] FileSystemPath nuGetConfigFile, bool isNightly)
    {
      if (nuGetConfigFile == null) throw new ArgumentNullException(nameof(nuGetConfigFile));

      if (!nuGetConfigFile.ExistsFile) return false;

      var doc = new XmlDocument();

      // "*[n]" selects the n-th element child of packageSources whatever its name, and the
      // predicates then require it to be an add with exactly the given value, so order matters.
      void CheckPositioned(int position, string uri)
      {
        var versionAddPositioned = doc.SelectSingleNode($"/configuration/packageSources/*[{position}][name()=\"add\"][@value=\"{uri}\"]");
        if (versionAddPositioned == null)
        {
          throw new FormatException(
            $"The /configuration/packageSources/add node is required at the position #{position} with the value attribute {uri.QuoteIfNeeded()}");
        }
      }

      doc.Load(nuGetConfigFile.FullPath);

      // The first source entry must be a clear element, so sources inherited from machine or user
      // configs are dropped before the required ones are added.
      var clearPositioned = doc.SelectSingleNode($"/configuration/packageSources/*[1][name()=\"clear\"]");
      if (clearPositioned == null)
      {
        throw new FormatException("The /configuration/packageSources/clear node is required at the position #1");
      }

      // After the clear, the next two entries must be these specific feeds, in this order.
      CheckPositioned(2, "http://build-nuget.example/api/v2");
      CheckPositioned(3, "http://test-data-nuget.example/api/v2");

      // Selects the configuration element only if it has a fallbackPackageFolders child; any such
      // child makes the file invalid.
      var fallbackPackageFolders = doc.SelectSingleNode("/configuration[fallbackPackageFolders]");
      if (fallbackPackageFolders != null)
      {
        throw new FormatException("The /configuration/fallbackPackageFolders nodes are prohibited");
      }

      return true;
    }

    /// <summary>
    /// Maps the host platform and target architecture to the runtime identifier passed to "dotnet
    /// publish -r"; only Amd64 is accepted on Linux and macOS, and Intel or Amd64 on Windows.
    /// </summary>
    [NotNull]
    private static string GetDotnetRuntimeIdentifier(ProcessorArchitecture architecture, TestTargetFramework testTargetFramework)
    {
      // Frameworks 1.0 and 1.1 get version-specific identifiers; every other framework gets the
      // portable form such as "linux-x64".
      var runtimeFx = testTargetFramework == TestTargetFramework.NetCoreApp10 ||
                      testTargetFramework == TestTargetFramework.NetCoreApp11;

      switch (PlatformUtil.RuntimePlatform)
      {
        case PlatformUtil.Platform.Linux:
          switch (architecture)
          {
            case ProcessorArchitecture.Amd64:
              if (runtimeFx)
              {
                return "ubuntu.16.04-x64";
              }
              else
              {
                return "linux-x64";
              }

            default:
              throw new ArgumentOutOfRangeException(nameof(architecture), architecture, null);
          }

        case PlatformUtil.Platform.MacOsX:
          switch (architecture)
          {
            case ProcessorArchitecture.Amd64:
              if (runtimeFx)
              {
                // Use minimal Mac OS because .NET Core 1.0 is not available at the previous Mac OS versions.
                return "osx.10.10-x64";
              }
              else
              {
                return "osx-x64";
              }

            default:
              throw new ArgumentOutOfRangeException(nameof(architecture), architecture, null);
          }

        case PlatformUtil.Platform.Windows:
          switch (architecture)
          {
            case ProcessorArchitecture.Intel:
              if (runtimeFx)
              {
                // Use minimal Windows because .NET Core 1.0 is not available at the earlier Windows versions.
                return "win7-x86";
              }
              else
              {
                return "win-x86";
              }

            case ProcessorArchitecture.Amd64:
              if (runtimeFx)
              {
                // Use minimal Windows because .NET Core 1.0 is not available at the earlier Windows versions.
                return "win7-x64";
              }
              else
              {
                return "win-x64";
              }

            default:
              throw new ArgumentOutOfRangeException(nameof(architecture), architecture, null);
          }

        default:
          throw new PlatformNotSupportedException();
      }
    }

    /// <summary>
    /// Hex of the SHA-256 of the UTF-8 URL, cut to the first 16 characters (64 bits), so the same
    /// URL always maps to the same cache folder name.
    /// </summary>
    [NotNull]
    private static string GetHash([NotNull] string sdkUri)
    {
      return StringUtil.ToHexString(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(sdkUri))).Substring(0, 16);
    }

    [NotNull]
    private static FileSystemPath DownloadAndExtractDotNetSdk([NotNull] string archiveFile)
    {
      return DownloadAndExtract(archiveFile, (RelativePath) "DotNetSdk", ProcessName_Dotnet);
    }

    [NotNull]
    private static FileSystemPath DownloadAndExtractMonoRuntime([NotNull] string archiveFile)
    {
      return DownloadAndExtract(archiveFile, (RelativePath) "MonoRuntime", ProcessName_Mono,
        (RelativePath) "bin");
    }

    /// <summary>
    /// Returns the executable's path in the persistent cache, downloading and extracting the
    /// archive first if that executable is not there yet. The executable's presence is the only
    /// marker used, so a folder from an interrupted extraction that lacks it triggers a fresh
    /// download.
    /// </summary>
    [NotNull]
    private static FileSystemPath DownloadAndExtract(
      [NotNull] string archiveFile, [NotNull] RelativePath cacheDir,
      [NotNull] string executableName, [CanBeNull] RelativePath executableDir = null)
    {
      if (archiveFile == null) throw new ArgumentNullException(nameof(archiveFile));
      if (cacheDir == null) throw new ArgumentNullException(nameof(cacheDir));

      var downloadUrl = "https://repo.example/dotnet-test-data/" + archiveFile;

      var folderName = cacheDir / GetHash(downloadUrl);

      // Layout is cache root / DotNetSdk or MonoRuntime / URL hash / optional subfolder such as
      // "bin" / executable name.
      var executableFile = TestToolsDownloadHelper.GetPersistentCacheFolder() / folderName /
                           (executableDir ?? RelativePath.Empty) / NativeDllEx.MakeExecutableName(executableName);
      if (!executableFile.ExistsFile)
      {
        ourLogger.Verbose(
          $"{executableFile.QuoteIfNeeded()} doesn't exist. Try to download {archiveFile.QuoteIfNeeded()}.");

        // Blocks on the asynchronous download, so this method is synchronous for its callers.
        var dotNetSdkFolder = TestToolsDownloadHelper.DownloadAndExtractZipArtifactIntoPersistentCache(downloadUrl, folderName).Result;

        // The archive may extract without containing the expected executable at the expected
        // place; that is reported here rather than when the process is launched.
        if (!executableFile.ExistsFile)
        {
          throw new FileNotFoundException($"{executableFile.QuoteIfNeeded()} doesn't exist");
        }

        // Sets mode 0755 (rwx for the owner, r-x for group and others) so the extracted executable
        // can be started.
        PlatformUtil.ChMod(executableFile, UnixFileModes.S_IRWXU | UnixFileModes.S_IRGRP | UnixFileModes.S_IXGRP | UnixFileModes.S_IROTH | UnixFileModes.S_IXOTH);

        ourLogger.Verbose(
          $"{archiveFile.QuoteIfNeeded()} was successfully extracted to {dotNetSdkFolder.QuoteIfNeeded()}.");
      }
      else
      {
        ourLogger.Verbose(
          $"{executableFile.QuoteIfNeeded()} exist. {archiveFile.QuoteIfNeeded()} was already downloaded and extracted.");
      }

      return executableFile;
    }
  }
}
