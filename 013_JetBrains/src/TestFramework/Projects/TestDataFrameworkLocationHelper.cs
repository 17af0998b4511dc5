/*
 * Resolves the framework, SDK, GAC, SharePoint and reference-assembly locations that the base
 * helper asks for by looking up packages in a NuGet local repository instead of the machine's own
 * installs. Each lookup uses PackageManager in the same way: LocalRepository finds a package by id
 * and version, and PathResolver turns that package into an install directory. Platform listings
 * run from the public getters through GetPlatforms or GetThirdPartyPlatforms into
 * ProcessFrameworksFromPackages, which hands each package to the base
 * ProcessFrameworksFromReferenceAssembliesFolder. Most results are stored in fields or per-version
 * dictionaries on first use, so later calls do not see packages added to the repository
 * afterwards. Several overrides return null or an empty collection for platforms that have no
 * package here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.platforms;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.References;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.Util;
using JetBrains.Util.Caches;
using JetBrains.Util.Comparers;
using JetBrains.Util.Dotnet.MicrosoftDotNet.ReferenceAssemblies;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.Util.dataStructures;
using JetBrains.Util.Extension;
using NuGet;
using NuGet.Versioning;
using System.Diagnostics.CodeAnalysis;
using NuGetSemanticVersion = NuGet.SemanticVersion;
using SemanticVersion = NuGet.Versioning.SemanticVersion;

namespace JetBrains.TestFramework.Projects
{
  
  /// <summary>
  /// Implements the base location queries over an injected package manager; all cached state lives
  /// in the instance fields below.
  /// </summary>
  public class TestDataFrameworkLocationHelper : FrameworkLocationHelperBase, ITestDataFrameworkLocationHelperEx
  {
    public static readonly string NetFrameworkPackageName = "JetBrains.Tests.Platform.NETFramework";
    public static readonly string NetFrameworkBinariesPackageName = "JetBrains.Tests.Platform.NETFramework.Binaries";
    public static readonly string NetFrameworkProfilesPackageName = "JetBrains.Tests.Platform.NetFramework.Profiles";
    public static readonly string NetFrameworkReferenceAssembliesName = "JetBrains.Tests.Platform.NetFramework.ReferenceAssemblies";
    public static readonly string GacPackageName = "JetBrains.Tests.Microsoft.Gac";
    public static readonly string NetCorePackageName = "JetBrains.Tests.Platform.NETCore";
    public static readonly string SilverlightPackageName = "JetBrains.Tests.Platform.Silverlight";
    public static readonly string DNXPackageName = "JetBrains.Tests.Platform.DNX";
    /// <summary>
    /// Stripped from package ids to get the framework name segment, and prepended to a framework
    /// identifier to find DNX packages; the NETFramework, NETCore, Silverlight, PocketPC and DNX
    /// ids all begin with it.
    /// </summary>
    public static readonly string PlatformPackagePrefix = "JetBrains.Tests.Platform.";
    public static readonly string PocketPCPackageName = "JetBrains.Tests.Platform.PocketPC";

    /// <summary>
    /// GetSdk appends an SDK name to this prefix to find packages, and GetSdks trims it again to
    /// build an SdkIdentifier, so "JetBrains.Tests.Microsoft.Windows" becomes "Windows".
    /// </summary>
    public static readonly string SdkPackagePrefix = "JetBrains.Tests.Microsoft.";
    public static readonly string SharepointPackageName = "JetBrains.Tests.Microsoft.WebServerExtensions";

    public static readonly SemanticVersion GacPackageVersion = new SemanticVersion(1, 1, 0);
    public static readonly SemanticVersion Gac40PackageVersion = new SemanticVersion(4, 0, 0);

    /// <summary>
    /// Maps a framework identifier to the first id segment after PlatformPackagePrefix; the right
    /// side compares ignoring case, so the segment "NETFramework" finds the "NETFrameWork" entry
    /// and yields FrameworkIdentifier.NetFramework.
    /// </summary>
    public static readonly BidirectionalMapOnDictionary<FrameworkIdentifier, string> FrameworkToPackageMap = new BidirectionalMapOnDictionary<FrameworkIdentifier, string>(EqualityComparer<FrameworkIdentifier>.Default, StringComparer.OrdinalIgnoreCase)
    {
        { FrameworkIdentifier.NetCore, "NETCore"},
        { FrameworkIdentifier.NetFramework, "NETFrameWork"},
        { FrameworkIdentifier.Portable, "NETPortable"}
    };

    public IPackageManager PackageManager { get; private set; }
    public string FileSystemRoot { get { return PackageManager.FileSystem.Root; } }

    public TestDataFrameworkLocationHelper(IPackageManager packageManager)
    {
      PackageManager = packageManager;
    }

    /// <summary>
    /// Keyed by the requested version and filled by GetReferenceAssembliesNetCoreFrameworkPath; the
    /// result can be FileSystemPath.Empty when no package matches.
    /// </summary>
    [NotNull] private readonly IDictionary<Version, FileSystemPath> myNetCoreFrameworkReferenceAssembliesPath = new Dictionary<Version, FileSystemPath>();
    /// <summary>
    /// Keyed by the exact version passed to GetNetFrameworkDirectoryTest, so 4.0 and 4.5 get
    /// separate entries unless GetNetFrameworkDirectory has already normalized them.
    /// </summary>
    private readonly IDictionary<Version, FileSystemPath> myNetFrameworkDirectory = new Dictionary<Version, FileSystemPath>();
    /// <summary>
    /// The collection fields below start as null and are filled on first request; an empty result
    /// is non-null and stays cached.
    /// </summary>
    private IReadOnlyCollection<ReferenceAssemblyFolder> mySurfaceAssembliesProfiles;
    private IReadOnlyCollection<PlatformInfo> mySilverlightFrameworks;
    private IReadOnlyCollection<PlatformInfo> myCompactFrameworks;
    private IReadOnlyCollection<PlatformInfo> myThirdPartyFrameworks;
    private IReadOnlyCollection<SdkInfo> myWindowsSdk;
    private IReadOnlyCollection<SdkInfo> myDotNetSdk;
    private FileSystemPath mySharepointFilesPath;
    private JetHashSet<string> myNumberFolders;
    private Version[] myInstalledNetFrameworks;

    public override IReadOnlyCollection<PlatformInfo> GetSilverlightPlatforms()
    {
      // Only the exact Silverlight package id qualifies; the result is computed once and reused.
      return mySilverlightFrameworks ?? (mySilverlightFrameworks = GetPlatforms(e => e.Id.Equals(SilverlightPackageName, StringComparison.OrdinalIgnoreCase)));
    }

    public override IReadOnlyCollection<PlatformInfo> GetCompactPlatforms()
    {
      return myCompactFrameworks ?? (myCompactFrameworks = GetPlatforms(e => e.Id.Equals(PocketPCPackageName, StringComparison.OrdinalIgnoreCase)));
    }

    public override IReadOnlyCollection<PlatformInfo> GetThirdPartyFrameworks()
    {
      // Takes every platform package except the NETFramework family (matched by prefix, so
      // Binaries, Profiles and ReferenceAssemblies are excluded too), NETCore, PocketPC and
      // Silverlight; DNX packages fall through to here.
      return myThirdPartyFrameworks ?? (myThirdPartyFrameworks = GetThirdPartyPlatforms(
        e => e.Id.StartsWith(PlatformPackagePrefix, StringComparison.OrdinalIgnoreCase) &&
             !e.Id.StartsWith(NetFrameworkPackageName, StringComparison.OrdinalIgnoreCase) &&
             !e.Id.Equals(NetCorePackageName, StringComparison.OrdinalIgnoreCase) &&
             !e.Id.Equals(PocketPCPackageName, StringComparison.OrdinalIgnoreCase) &&
             !e.Id.Equals(SilverlightPackageName, StringComparison.OrdinalIgnoreCase)));
    }

    private IReadOnlyCollection<PlatformInfo> GetThirdPartyPlatforms(Func<IPackage, bool> filter)
    {
      // Every framework found is added as a runtime framework and every path passes the check, but
      // results whose MscorlibPath is null or empty are dropped afterwards.
      return ProcessFrameworksFromPackages(filter, targetFrameworkId =>
      {
        // Only DNX targets get a runtime directory; other targets receive null.
        if (!targetFrameworkId.IsDNX)
          return null;

        // Looks for a DNX package whose version is at least the target version, with the lower
        // bound inclusive.
        var dnxPackage = PackageManager.LocalRepository.FindPackage(
          PlatformPackagePrefix + targetFrameworkId.GetFrameworkIdentifier(),
          new VersionSpec { MinVersion = new NuGetSemanticVersion(targetFrameworkId.Version), IsMinInclusive = true}, true, false);

        if (dnxPackage == null)
          return null;

        // The runtime directory comes from the NETFramework package that the DNX package depends
        // on; each missing step returns null.
        var netFrameworkPackageDependency = dnxPackage.FindDependency(NetFrameworkPackageName, null);
        if (netFrameworkPackageDependency == null)
          return null;

        var netFrameworkPackage = PackageManager.LocalRepository.ResolveDependency(netFrameworkPackageDependency, true, true);
        if (netFrameworkPackage == null)
          return null;

        // The reduced version becomes the key for the cached binaries directory lookup.
        var version4 = netFrameworkPackage.Version.Version.Clone(2);
        return  GetNetFrameworkDirectoryTest(version4);
      }, JetFunc<TargetFrameworkId>.True, JetFunc<FileSystemPath>.True).Where(e => !e.MscorlibPath.IsNullOrEmpty()).ToList();
    }

    private IReadOnlyCollection<PlatformInfo> GetPlatforms(Func<IPackage, bool> filter)
    {
      // Passes no runtime-directory function, never adds runtime frameworks, and keeps only paths
      // that CheckFrameworkMscorlibPath accepts.
      return ProcessFrameworksFromPackages(filter, null, JetFunc<TargetFrameworkId>.False, CheckFrameworkMscorlibPath).ToList();
    }

    private IReadOnlyCollection<FileSystemPath> GetAssemblyFolders(TargetFrameworkId platformId)
    {
      // Handed to the base processing as the assembly-folder source, so no extra assembly folders
      // are added for any platform.
      return EmptyList<FileSystemPath>.Collection;
    }

    protected override IEnumerable<FileSystemPath> GetExtensionSdksFolders()
    {
      return EmptyList<FileSystemPath>.InstanceList;
    }

    public override IReadOnlyCollection<SdkInfo> GetWindowsSdk()
    {
      return myWindowsSdk ?? (myWindowsSdk = GetSdk("Windows"));
    }

    public override IReadOnlyCollection<SdkInfo> GetDotNetSdk()
    {
      return myDotNetSdk ?? (myDotNetSdk = GetSdk(SdkIdentifier.DotNetSdk.ToString()));
    }

    private IReadOnlyCollection<SdkInfo> GetSdk(string sdkName)
    {
      // The walker over the local repository supplies the packages that depend on each SDK
      // package, which GetSdks nests as child SDKs.
      var resolver = new DependentsWalker(PackageManager.LocalRepository, null);
      // A fresh processed set per call keeps results independent between the Windows and .NET SDK
      // queries.
      return GetSdks(new HashSet<IPackage>(), resolver, PackageManager.PathResolver,
        PackageManager.LocalRepository.FindPackagesById(SdkPackagePrefix + sdkName));
    }

    private static Version SemanticToNumericVersion(NuGetSemanticVersion semanticVersion)
    {
      var version = JetSemanticVersion.Parse(semanticVersion.ToString()).ToVersion4Lossy();
      // Build values of 0 or below are dropped and revision is always dropped: 4.5.0 becomes 4.5,
      // 8.1.2 stays 8.1.2. Version.Build is -1 when undefined, hence the "<=" test.
      return version.Build <= 0 ? new Version(version.Major, version.Minor) : new Version(version.Major, version.Minor, version.Build);
    }

    /// <summary>
    /// Recursive. processedPackages is shared across all levels, so a package is handled at most
    /// once and dependency cycles end.
    /// </summary>
    private static IReadOnlyCollection<SdkInfo> GetSdks(ISet<IPackage> processedPackages, IDependentsResolver resolver,
      IPackagePathResolver pathResolver, IEnumerable<IPackage> packages)
    {
      var sdks = new LocalList<SdkInfo>();

      foreach (var package in packages)
      {
        // ISet.Add returns false for a package already seen.
        if (processedPackages.Add(package) == false)
          continue;

        var installPath = FileSystemPath.Parse(pathResolver.GetInstallPath(package));
        var manifests = installPath.GetChildFiles(ToolLocationHelper.SDKManifestFileName).ToIList();

        // A package without an SDK manifest becomes one SDK named after its id minus
        // SdkPackagePrefix, located at the package root.
        if (manifests.Count == 0)
        {
          sdks.Add(new SdkInfo(new SdkIdentifier(package.Id.TrimFromStart(SdkPackagePrefix)),
            SemanticToNumericVersion(package.Version), installPath));
        }
        else
        {
          foreach (var manifest in manifests)
          {
            var sdkModuleInfo = SdkModuleUtil.GetSdkModuleInfoFromManifest(manifest.Directory);
            // Manifests that SdkModuleUtil cannot read are skipped without adding anything.
            if (sdkModuleInfo == null)
              continue;

            // Child SDKs come from packages depending on this one. Because they are marked as
            // processed by the first manifest's recursion, a second manifest in the same package
            // gets an empty child list.
            sdks.Add(new SdkInfo(new SdkIdentifier(sdkModuleInfo.SdkName), new Version(sdkModuleInfo.Version),
              sdkModuleInfo.ManifestPath, GetSdks(processedPackages, resolver, pathResolver, resolver.GetDependents(package))));
          }
        }
      }

      return sdks.ReadOnlyList();
    }
    
    public override IReadOnlyCollection<PlatformInfo> GetMicroFrameworkPlatforms()
    {
      return EmptyList<PlatformInfo>.Collection;
    }

    protected override ILookup<Version, ReferenceAssemblyFolder> GetReferenceAssembliesLookup()
    {
      // The folder list is built once; the lookup grouping by version is rebuilt on every call.
      return (mySurfaceAssembliesProfiles ?? (mySurfaceAssembliesProfiles = GetReferenceAssemblyFolders().ToList()))
        .ToLookup(x => x.Version);
    }

    protected override Func<Version, FileSystemPath> GetInstallationFolderLookup()
    {
      // The returned delegate scans the repository on each call and returns the first Binaries
      // package whose numeric version equals the request. For example, 2.0 matches package 2.0.0
      // because a zero build is dropped; with no match it returns Empty.
      return version =>
      {
        foreach (var package in PackageManager.LocalRepository.GetPackages())
        {
          if (!package.Id.StartsWith(NetFrameworkBinariesPackageName, StringComparison.InvariantCultureIgnoreCase))
            continue;
          if (SemanticToNumericVersion(package.Version) != version)
            continue;
          var installPath = FileSystemPath.Parse(PackageManager.PathResolver.GetInstallPath(package));
          return installPath;
        }
        return FileSystemPath.Empty;
      };
    }

    /// <summary>
    /// Takes every package id starting with the NETFramework name, case-insensitively. That
    /// includes the Binaries, Profiles and ReferenceAssemblies packages as well as the base
    /// package, each handled by its own branch.
    /// </summary>
    private IEnumerable<ReferenceAssemblyFolder> GetReferenceAssemblyFolders()
    {
      foreach (var package in PackageManager.LocalRepository.GetPackages())
      {
        if (!package.Id.StartsWith(NetFrameworkPackageName, StringComparison.InvariantCultureIgnoreCase))
          continue;

        var version = SemanticToNumericVersion(package.Version);
        var installPath = FileSystemPath.Parse(PackageManager.PathResolver.GetInstallPath(package));
        var clientProfile = installPath / "Profile" / "Client";

        if (installPath.ExistsDirectory && package.Id.StartsWith(NetFrameworkBinariesPackageName, StringComparison.InvariantCultureIgnoreCase))
        {
          // Binaries packages supply reference folders only for versions 3.x and below; later
          // versions rely on the other packages.
          if (version.Major > 3)
            continue;
          yield return new ReferenceAssemblyFolder {Version = version, Path = installPath};
        }
        else if (installPath.ExistsDirectory && package.Id.StartsWith(NetFrameworkProfilesPackageName, StringComparison.InvariantCultureIgnoreCase))
        {
          yield return new ReferenceAssemblyFolder {Version = version, Path = installPath, Client = false};
          // A Profile/Client subfolder, when present, adds a second folder for the same version
          // marked as client.
          if (clientProfile.ExistsDirectory)
            yield return new ReferenceAssemblyFolder {Version = version, Path = clientProfile, Client = true};
        }
        else if (installPath.ExistsDirectory && package.Id.StartsWith(NetFrameworkReferenceAssembliesName, StringComparison.InvariantCultureIgnoreCase))
        {
          yield return new ReferenceAssemblyFolder { Version = version, Path = installPath, Client = false };
        }
        else
        {
          // Every other matching package, including one whose install directory does not exist,
          // still yields its install path as a non-client folder.
          yield return new ReferenceAssemblyFolder { Version = version, Path = installPath, Client = false };
        }
      }
    }

    protected IEnumerable<PlatformInfo> ProcessFrameworksFromPackages(
      Func<IPackage, bool> packageFiletr,
      Func<TargetFrameworkId, FileSystemPath> getRuntimeDir,
      Func<TargetFrameworkId, bool> addRuntimeFramework,
      Func<FileSystemPath, bool> checkFramework)
    {
      foreach (var package in PackageManager.LocalRepository.GetPackages().Where(packageFiletr))
      {
        // Takes the first dotted segment after the prefix:
        // "JetBrains.Tests.Platform.NETFramework.Binaries" gives "NETFramework".
        var fwString = package.Id.TrimFromStart(PlatformPackagePrefix).Split(new[] { '.' }, 2)[0];

        FrameworkIdentifier frameworkIdentifier;
        // Resolution order is the package map, then the base KnownFrameworks table, then a new
        // identifier built from the raw segment.
        if (!FrameworkToPackageMap.TryGetLeftByRight(fwString, out frameworkIdentifier) && !KnownFrameworks.TryGetValue(fwString, out frameworkIdentifier))
          frameworkIdentifier = new FrameworkIdentifier(fwString);

        var numericVersion = SemanticToNumericVersion(package.Version);
        var installPath = FileSystemPath.Parse(PackageManager.PathResolver.GetInstallPath(package));

        // Results are yielded lazily, so the repository is scanned only as far as the caller
        // enumerates.
        foreach (var info in ProcessFrameworksFromReferenceAssembliesFolder(
          TargetFrameworkId.Create(frameworkIdentifier, numericVersion),
          installPath,
          getRuntimeDir,
          addRuntimeFramework,
          GetAssemblyFolders,
          checkFramework))
          yield return info;
      }
    }

    public override FileSystemPath GetReferenceAssembliesNetCoreFrameworkPath(Version netCoreVersion)
    {
      // Computed once per version; the Version text is parsed as a NuGet version, so 1.0 is looked
      // up as "1.0".
      return myNetCoreFrameworkReferenceAssembliesPath.GetOrCreateValue(netCoreVersion,
        version => GetPackageInstallPath(NetCorePackageName, NuGetVersion.Parse(version.ToString())));
    }

    public override FileSystemPath GetNetPortableReferenceAssembliesPath()
    {
      return null;
    }

    public override FileSystemPath GetReferenceAssembliesWindowsPhonePath()
    {
      return null;
    }

    public override FileSystemPath GetReferenceAssembliesPathWindowsPhoneApp()
    {
      return null;
    }

    /// <summary>
    /// The attribute supplies only the package id. A minor version of 1 picks package 8.1.0, and
    /// any other version picks 8.0.0.
    /// </summary>
    public override FileSystemPath GetWindows8PlatfromSdkFolder(Version version)
    {
      var package = TestSdksAttribute.GetSdkPackageName("Windows/8.0.1");
      if (version.Minor == 1)
        return GetPackageInstallPath(package.Id, new SemanticVersion(8, 1, 0));
      return GetPackageInstallPath(package.Id, new SemanticVersion(8, 0, 0));
    }

    public override FileSystemPath GetPlatfromSdkWindowsPhonePath(Version version)
    {
      return null;
    }

    public override FileSystemPath GetPlatfromSdkWindowsPhoneAppPath(Version version)
    {
      return null;
    }

    public override FileSystemPath GetSharepointFilesPath(out JetHashSet<string> numberFolders)
    {
      // The path field is set to Empty before the scan, so after the first call it is non-null and
      // the cached set is returned, even when no package was found.
      if (mySharepointFilesPath != null)
      {
        numberFolders = myNumberFolders;
        return mySharepointFilesPath;
      }
      
      numberFolders =myNumberFolders = new JetHashSet<string>();
      mySharepointFilesPath = FileSystemPath.Empty;
      
      foreach (var package in PackageManager.LocalRepository
        .FindPackages(SharepointPackageName, (IVersionSpec) null, true, false))
      {
        // Every installed version adds its major number as a folder name, while the returned path
        // is the last package enumerated.
        numberFolders.Add(package.Version.Version.Major.ToString(CultureInfo.InvariantCulture));
        mySharepointFilesPath = FileSystemPath.Parse(PackageManager.PathResolver.GetInstallPath(package));
      }

      return mySharepointFilesPath;
    }

    public FileSystemPath GetPackageInstallPath(string id, SemanticVersion semanticVersion = null)
    {
      // A null version leaves the spec null; a missing package gives FileSystemPath.Empty rather
      // than null.
      var spec = semanticVersion == null ? null : new NuGetSemanticVersion(semanticVersion.ToString());
      var package = PackageManager.LocalRepository.FindPackage(id, spec.CustomGetVersionSpec(), true, false);
      if (package == null)
        return FileSystemPath.Empty;
      return FileSystemPath.Parse(PackageManager.PathResolver.GetInstallPath(package));
    }

    public override IReadOnlyCollection<FileSystemPath> GetNetFrameworkGlobalAssemblyFolders()
    {
      return EmptyArray<FileSystemPath>.Instance;
    }

    public override FileSystemPath GetNetFrameworkDirectory(Version version)
    {
      // Any 3.x request is served from the 2.0 binaries and any 4.x request from 4.0; for example,
      // 3.5 becomes 2.0 and 4.5 becomes 4.0. Other versions pass through unchanged.
      if (version.Major == 3)
        version = new Version(2, 0);
      if (version.Major == 4)
        version = new Version(4, 0);
      return GetNetFrameworkDirectoryTest(version);
    }

    public FileSystemPath GetNetFrameworkDirectoryTest(Version ver)
    {
      // Computed once per version; the factory yields Empty when no Binaries package matches.
      return myNetFrameworkDirectory.GetOrCreateValue(ver, version =>
      {
        var package = PackageManager.LocalRepository.FindPackage(NetFrameworkBinariesPackageName, 
          new NuGetSemanticVersion(version).CustomGetVersionSpec(), true, false);

        if (package == null)
          return FileSystemPath.Empty;

        return FileSystemPath.Parse(PackageManager.PathResolver.GetInstallPath(package));
      });
    }

    public override Version[] EnumerateInstalledNetFrameworks()
    {
      // Only packages with exactly the base NETFramework id are counted; their versions are
      // converted as in SemanticToNumericVersion and cached.
      return myInstalledNetFrameworks ?? (myInstalledNetFrameworks =
          PackageManager.LocalRepository.FindPackagesById(NetFrameworkPackageName)
            .Select(e=> SemanticToNumericVersion(e.Version)).ToArray());
    }

    public override FileSystemPath GacPath40()
    {
      // Both GAC paths read the same package id and differ only in version: 4.0.0 here and 1.1.0
      // in GacPath.
      return GetPackageInstallPath(GacPackageName, Gac40PackageVersion);
    }

    public override FileSystemPath GacPath()
    {
      return GetPackageInstallPath(GacPackageName, GacPackageVersion);
    }

    /// <summary>
    /// Static fields initialize in textual order, and NetFrameworkPackageName is declared earlier,
    /// so this concatenation sees its value.
    /// </summary>
    public static readonly string NetFrameworkReferenceAssembliesPackageName = NetFrameworkPackageName + ".ReferenceAssemblies";
  }
}
