/*
 * Defines attributes that tests put on classes or methods to declare project flavours, target
 * platforms, mscorlib handling, SDK and NuGet packages, and plain assembly references.
 * TestPackagesAttribute does most of the work. GetPackages turns "Id" or "Id/Version" strings into
 * package dependencies. GetReferences hashes the framework, test data path and those dependencies
 * into a key for a static cache. On a cache miss it resolves the packages through
 * TestDataInNugets. It then collects assembly paths and framework assembly names from every
 * package in the local repository, matching each one to the nearest compatible framework. The
 * Sharepoint attributes build on this with a fixed package, a .NET Framework 4.0 platform, extra
 * system references and a path to a dll under isapi.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using JetBrains.Annotations;
using JetBrains.Application.platforms;
using JetBrains.Diagnostics;
using JetBrains.ProjectModel.Properties;
using JetBrains.TestFramework.Projects;
using JetBrains.TestFramework.Utils;
using JetBrains.Util;
using JetBrains.Util.DataStructures;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.Util.Storage.Packages;
using NuGet;
using NuGet.Frameworks;
using NUnit.Framework;

namespace JetBrains.MelbeTra.TestFramework
{
  /// <summary>
  /// Reports ReferenceDlls.None, while IncludeMsCorLibAttribute below reports
  /// ReferenceDlls.MsCorLib.
  /// </summary>
  public class ExcludeMsCorLibAttribute : Attribute, ITestMsCorLibFlagProvider
  {
    public ReferenceDlls GetMsCorLibFlag()
    {
      return ReferenceDlls.None;
    }
  }
  
  public class IncludeMsCorLibAttribute : Attribute, ITestMsCorLibFlagProvider
  {
    public ReferenceDlls GetMsCorLibFlag()
    {
      return ReferenceDlls.MsCorLib;
    }
  }

  /// <summary>
  /// Flavours a C# Sharepoint project as a web application plus a C# workflow project.
  /// </summary>
  public class TestCSharpSharepointAttribute : TestSharepointAttributeBase
  {
    public override Guid[] GetProjectTypeGuids()
    {
      return new[]
      {
        Flavours.WebApplicationFlavor.WebApplicationProject,
        Flavours.SharepointCSharpWorkflowFlavor.CSharpWorkflowProject
      };
    }
  }

  /// <summary>
  /// Each constructor string is parsed with the Guid constructor, so a malformed GUID throws
  /// FormatException when the attribute is built.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
  public class TestFlavoursAttribute : Attribute, ITestFlavoursProvider
  {
    [NotNull] private readonly Guid[] myProjectTypeGuids;
    /// <summary>
    /// Defaults to false, so the flavours are not inherited unless the test sets it.
    /// </summary>
    public bool Inherits { get; set; } 

    public TestFlavoursAttribute(params string[] projectTypeGuids)
    {
      myProjectTypeGuids = Util.ArrayUtil.Convert(projectTypeGuids, str => new Guid(str));
    }

    public Guid[] GetProjectTypeGuids()
    {
      return myProjectTypeGuids;
    }
  }

  /// <summary>
  /// Each of these platform attributes passes ".NETFramework" with a fixed major and minor version
  /// and a null final argument.
  /// </summary>
  public class TestNetFramework2Attribute : TestPlatformAttribute
  {
    public TestNetFramework2Attribute()
      : base(".NETFramework", 2, 0, null)
    {
    }
  }
  
  public class TestNetFramework35Attribute : TestPlatformAttribute
  {
    public TestNetFramework35Attribute()
      : base(".NETFramework", 3, 5, null)
    {
    }
  }
  
  public class TestNetFramework46Attribute : TestPlatformAttribute
  {
    public TestNetFramework46Attribute()
      : base(".NETFramework", 4, 6, null)
    {
    }
  }

  public class TestNetFramework45Attribute : TestPlatformAttribute
  {
    public TestNetFramework45Attribute()
      : base(".NETFramework", 4, 5, null)
    {
    }
  }

  public class TestNetFramework4Attribute : TestPlatformAttribute
  {
    public TestNetFramework4Attribute()
      : base(".NETFramework", 4, 0, null)
    {
    }
  }

  /// <summary>
  /// Supplies the .NET Framework binaries package at 4.0, whatever framework is passed in.
  /// </summary>
  public class TestNetFramework4RuntimeAttribute : Attribute, ITestDataPackagesProvider
  {
    public IEnumerable<NuGet.Packaging.Core.PackageDependency> GetPackages(TargetFrameworkId targetFrameworkId)
    {
      // Version(4, 0) has Build -1, which CustomGetVersionSpec raises to 0, so the range runs from
      // 4.0 to 4.0.0.2147483647.
      yield return
        NuGetPackageDependencyV2V4Converter.ToV4(new NuGet.PackageDependency(TestDataFrameworkLocationHelper.NetFrameworkBinariesPackageName, TestPackagesAttribute.CustomGetVersionSpec(new SemanticVersion(new Version(4, 0)))));
    }

    public bool Inherits => true;
  }
  
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
  public class TestPackagesAttribute : Attribute, ITestLibraryReferencesProvider, ITestPackagesProvider
  {
    /// <summary>
    /// Each entry is "Id" or "Id/Version" and is split at the first '/' by ParsePackageName.
    /// </summary>
    [NotNull] public string[] Packages { get; set; }

    public bool Inherits { get; set; } = false;
    public virtual string[] AdditionalReferences { get; set; }

    public TestPackagesAttribute([NotNull] params string[] packages)
    {
      Packages = packages;
    }

    /// <summary>
    /// Top-level package folder that holds reference-only assemblies; RefPackageAssemblyReference
    /// asserts paths start with it.
    /// </summary>
    private const string RefFolder = "ref";

    /// <summary>
    /// Static map from the integer hash built in GetReferences to the resolved references, shared
    /// by every instance and subclass.
    /// </summary>
    [NotNull] private static readonly OneToListMap<int, string> ourCache = new OneToListMap<int, string>();

    [NotNull]
    public virtual IEnumerable<string> GetReferences(TargetFrameworkId targetFrameworkId, FileSystemPath testDataPath, [NotNull] NugetPackagesCache nugetPackagesCache)
    {
      // The key covers the framework, the test data path and each package dependency string, but
      // not nugetPackagesCache.
      var hashBuilder = new Hash();
      hashBuilder.PutInt(targetFrameworkId.GetHashCode());
      hashBuilder.PutInt(testDataPath.GetHashCode());

      var packages = GetPackages(targetFrameworkId);
      foreach (var package in packages)
        hashBuilder.PutString(package.ToString());

      // Finish must run before Value is read.
      hashBuilder.Finish();
      var hashValue = hashBuilder.Value;

      // On a miss, entries are cached only as the caller enumerates. A partly enumerated first
      // call leaves a partial list. A result with no references adds nothing, so the next call
      // resolves again.
      if (!ourCache.ContainsKey(hashValue))
      {
        foreach (var reference in GetReferencesInternal(targetFrameworkId, testDataPath, nugetPackagesCache))
        {
          ourCache.Add(hashValue, reference);
          yield return reference;
        }
      }
      else
      {
        foreach (var reference in ourCache.GetValuesCollection(hashValue))
          yield return reference;
      }
    }

    [NotNull]
    private IEnumerable<string> GetReferencesInternal(
      TargetFrameworkId targetFrameworkId, FileSystemPath testDataPath,
      NugetPackagesCache packagesCache)
    {
      // ProcessPackages prepares a package manager for this framework and package set. Every
      // package in its local repository is then scanned, not only the requested ones.
      var framework = targetFrameworkId.NuGetFramework;
      var packageManager = TestDataInNugets.ProcessPackages(packagesCache, testDataPath, new FrameworkName(framework.DotNetFrameworkName), GetPackages(targetFrameworkId));

      foreach (var package in packageManager.LocalRepository.GetPackages())
      {
        var references = GetPackageReferences(packageManager, package, framework);
        foreach (var localPath in references)
          yield return localPath;
      }
    }
    
    /// <summary>
    /// Override point for subclasses that need the package manager, such as the Sharepoint base
    /// adding an install-relative path.
    /// </summary>
    protected virtual IEnumerable<string> GetPackageReferences(IPackageManager packageManager, IPackage package, NuGetFramework framework)
    {
      return GetPackageReferences(package, framework);
    }

    [NotNull]
    public static IEnumerable<string> GetPackageReferences([NotNull] IPackage package, NuGetFramework framework)
    {
      return GetPackageReferencesInternal(package, framework);
    }

    /// <summary>
    /// Uses only the first supported framework of each item as its target.
    /// </summary>
    private static bool TryGetCompatibleItems<T>(NuGetFramework framework, IEnumerable<T> items, out IEnumerable<T> compatibleItems)
      where T : class, IFrameworkTargetable
    {
      return TryGetCompatibleItems(framework, items, out compatibleItems, arg => arg.SupportedFrameworks.FirstOrDefault().ToNuGetFramework());
    }

    private static bool TryGetCompatibleFiles<T>(NuGetFramework framework, IEnumerable<T> items, out IEnumerable<T> compatibleItems)
      where T : class, IPackageFile
    {
      return TryGetCompatibleItems(framework, items, out compatibleItems, arg => arg.TargetFramework.ToNuGetFramework());
    }

    /// <summary>
    /// FrameworkReducer.GetNearest picks the one candidate framework nearest to the target. Only
    /// items whose framework equals that pick are kept. When nothing is compatible, the method
    /// returns false and sets compatibleItems to null.
    /// </summary>
    private static bool TryGetCompatibleItems<T>(NuGetFramework framework, IEnumerable<T> items, out IEnumerable<T> compatibleItems, [NotNull] Func<T, NuGetFramework> selector)
    {
      var reducer = new FrameworkReducer(DefaultFrameworkNameProvider.Instance, DefaultCompatibilityProvider.Instance);
      var mostCompatibleFramework = reducer.GetNearest(framework, items.Select(selector));
      if (mostCompatibleFramework == null)
      {
        compatibleItems = null;
        return false;
      }

      // The filter is lazy, so the selector runs again for each item when the result is
      // enumerated.
      compatibleItems = items.Where(item => NuGetFramework.Comparer.Equals(selector(item), mostCompatibleFramework));
      return true;
    }

    [NotNull]
    private static IEnumerable<string> GetPackageReferencesInternal([NotNull] IPackage package, NuGetFramework framework)
    {
      // Names from the nearest reference set. When non-empty, they limit which assembly files are
      // returned further down.
      var references = new HashSet<string>();

      if (TryGetCompatibleItems(framework, package.PackageAssemblyReferences, out var referenceSets, arg => arg.TargetFramework.ToNuGetFramework()))
      {
        foreach (var reference in referenceSets)
          references.AddRange(reference.References);
      }

      var refPackageAssemblyReferences =
        package.GetFiles(RefFolder).OfType<PhysicalPackageFile>().Select(e => new RefPackageAssemblyReference(e)).ToList();

      // For netcoreapp2.x, the ref folder is used only if the package has a runtime.json. For
      // other targets, any file under ref is enough. For example, netcoreapp2.1 with a ref folder
      // but no runtime.json falls back to the lib assemblies.
      bool hasRefFiles = DotNetCore2Only.Satisfies(framework)
        ? package.GetFiles().Any(e => string.Equals(e.EffectivePath, "runtime.json", StringComparison.OrdinalIgnoreCase))
        : refPackageAssemblyReferences.Any();

      IEnumerable<IPackageFile> fileAssemblyReferences;
      if (hasRefFiles && TryGetCompatibleFiles(framework, refPackageAssemblyReferences, out fileAssemblyReferences))
      {
        // Keeps only files whose extension appears in the NuGet assembly reference extension list,
        // compared without case.
        fileAssemblyReferences = fileAssemblyReferences.Where(file => NuGet.ProjectManagement.Constants.AssemblyReferencesExtensions.Contains(Path.GetExtension(file.Path), StringComparer.OrdinalIgnoreCase));
      }
      else
      {
        // Ref folder does not exist, using "old" universal references.
        TryGetCompatibleFiles(framework, package.AssemblyReferences, out fileAssemblyReferences);
      }

      // Null when neither the ref lookup nor the fallback found a compatible framework.
      if (fileAssemblyReferences != null)
      {
        foreach (var file in fileAssemblyReferences)
        {
          // Skips placeholder entries that mark an empty folder.
          if (file.IsEmptyFolder())
            continue;

          // Only physical files yield a path; other package file kinds are skipped.
          if (file is PhysicalPackageFile physicalPackageFile)
          {
            var fileName = FileSystemPath.Parse(physicalPackageFile.SourcePath);

            // if we have references, and the filename isn't an
            // assembly match
            if (!references.IsEmpty() && !references.Contains(fileName.Name))
              continue;

            // return the assembly
            yield return physicalPackageFile.SourcePath;
          }
        }
      }

      // Framework assemblies are yielded as assembly names, not file paths.
      if (TryGetCompatibleItems(framework, package.FrameworkAssemblies, out var assemblyReferences))
      {
        foreach (var r in assemblyReferences)
          yield return r.AssemblyName;
      }
    }

    private class RefPackageAssemblyReference : PhysicalPackageFile, IPackageFile, IFrameworkTargetable
    {
      private readonly string myEffectivePath;
      private readonly FrameworkName myTargetFramework;
      private readonly HybridCollection<FrameworkName> myTargetFrameworks;

      public RefPackageAssemblyReference(PhysicalPackageFile packageFile)
        : base(packageFile)
      {
        // Splits at the first separator only, so split[1] keeps the framework folder and the rest
        // of the path, e.g. "netstandard2.0/Foo.dll".
        var split = packageFile.Path.Split(FileSystemDefinition.SeparatorChars, 2);
        Assert.AreEqual(split.Length, 2);
        Assert.AreEqual(RefFolder, split[0], "Only for ref folder");

        // Parses the leading framework folder and returns the remaining path through
        // myEffectivePath.
        myTargetFramework = VersionUtility.ParseFrameworkFolderName(split[1], true, out myEffectivePath);
        myTargetFrameworks = new HybridCollection<FrameworkName>(myTargetFramework);
      }

      /// <summary>
      /// The explicit implementations replace the members that TryGetCompatibleFiles reads through
      /// IPackageFile.
      /// </summary>
      string IPackageFile.EffectivePath => myEffectivePath;
      FrameworkName IPackageFile.TargetFramework => myTargetFramework;
    }

    [NotNull]
    public virtual IEnumerable<NuGet.Packaging.Core.PackageDependency> GetPackages(TargetFrameworkId targetFrameworkId)
    {
      foreach (var package in Packages)
      {
        var packageName = ParsePackageName(package);
        // A name without a version gets a null spec. A name with one gets a plain VersionSpec of
        // that version, not the widened CustomGetVersionSpec range.
        yield return NuGetPackageDependencyV2V4Converter.ToV4(new NuGet.PackageDependency(packageName.Id, packageName.Version != null ? new VersionSpec(packageName.Version) : null));
      }
    }
    
    /// <summary>
    /// "Foo/1.2.3" gives id "Foo" and version 1.2.3, while "Foo" gives a null version. A version
    /// text that SemanticVersion cannot parse throws.
    /// </summary>
    [NotNull]
    public static IPackageName ParsePackageName([NotNull] string packageName)
    {
      Assertion.Assert(!packageName.IsNullOrEmpty(), "packageName is empty");

      var bits = packageName.Split(new[] { '/' }, 2);
      return new PackageName(bits[0], bits.Length > 1 ? new SemanticVersion(bits[1]) : null);
    }
    
    /// <summary>
    /// Same split as ParsePackageName, but the version becomes the range from CustomGetVersionSpec
    /// with DependencyVersion.Lowest.
    /// </summary>
    [NotNull]
    public static NuGet.Packaging.Core.PackageDependency ParsePackageDependency([NotNull] string packageName)
    {
      Assertion.Assert(!packageName.IsNullOrEmpty(), "packageName is empty");

      var bits = packageName.Split(new[] { '/' }, 2);
      return NuGetPackageDependencyV2V4Converter.ToV4(new NuGet.PackageDependency(bits[0], bits.Length > 1 ? CustomGetVersionSpec(new SemanticVersion(bits[1])) : null));
    }

    /// <summary>
    /// Covers netcoreapp2.0 up to every 2.x minor version.
    /// </summary>
    private static readonly FrameworkRange DotNetCore2Only = new FrameworkRange(new NuGetFramework(".NETCoreApp", new Version(2, 0)), new NuGetFramework(".NETCoreApp", new Version(2, int.MaxValue)));

    /// <summary>
    /// Returns null for a null version. Otherwise the minimum stays as the VersionSpec constructor
    /// sets it, and only the maximum is widened by dependencyVersion.
    /// </summary>
    [CanBeNull]
    public static IVersionSpec CustomGetVersionSpec([CanBeNull] SemanticVersion semanticVersion, DependencyVersion dependencyVersion = DependencyVersion.Lowest)
    {
      if (semanticVersion == null)
        return null;
      var versionSpec = new VersionSpec(semanticVersion);
      switch (dependencyVersion)
      {
        case DependencyVersion.Highest:
          versionSpec.MaxVersion = new SemanticVersion(int.MaxValue, int.MaxValue, int.MaxValue, semanticVersion.SpecialVersion);
          break;
        case DependencyVersion.HighestMinor:
          versionSpec.MaxVersion = new SemanticVersion(semanticVersion.Version.Major, int.MaxValue, int.MaxValue, semanticVersion.SpecialVersion);
          break;
        case DependencyVersion.HighestPatch:
          versionSpec.MaxVersion = new SemanticVersion(semanticVersion.Version.Major, semanticVersion.Version.Minor, int.MaxValue, semanticVersion.SpecialVersion);
          break;
        // For example, 1.2.3 becomes a maximum of 1.2.3.2147483647, which admits every revision. A
        // missing build (-1) is treated as 0.
        case DependencyVersion.Lowest:
          // enforce build version
          versionSpec.MaxVersion = new SemanticVersion(
            new Version(semanticVersion.Version.Major, semanticVersion.Version.Minor, Math.Max(semanticVersion.Version.Build, 0), int.MaxValue),
            semanticVersion.SpecialVersion);
          break;
      }

      return versionSpec;
    }
  }
  
  /// <summary>
  /// Returns the given names unchanged, whatever the framework, path or cache.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
  public class TestReferencesAttribute : Attribute, ITestLibraryReferencesProvider
  {
    [NotNull] private readonly string[] myReferences;
    
    public bool DoesNotInherit { get; set; }
    /// <summary>
    /// DoesNotInherit defaults to false, so these references are inherited by default.
    /// </summary>
    bool ITestLibraryReferencesProvider.Inherits => !DoesNotInherit;

    public TestReferencesAttribute([NotNull] params string[] references)
    {
      myReferences = references;
    }

    public virtual IEnumerable<string> GetReferences(TargetFrameworkId targetFrameworkId, FileSystemPath testDataPath, [NotNull] NugetPackagesCache nugetPackagesCache)
    {
      return myReferences;
    }
  }

  /// <summary>
  /// Turns each "Name" or "Name/Version" SDK entry into a dependency whose id is prefixed with
  /// SdkPackagePrefix. The version range is widened as in ParsePackageDependency.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
  public class TestSdksAttribute : Attribute, ITestDataPackagesProvider
  {
    [NotNull] private readonly string[] myReferences;

    public TestSdksAttribute([NotNull] params string[] references)
    {
      myReferences = references;
    }

    bool ITestDataPackagesProvider.Inherits => true;

    public IEnumerable<NuGet.Packaging.Core.PackageDependency> GetPackages(TargetFrameworkId targetFrameworkId) =>
      myReferences.Select(reference => GetSdkPackageName(reference));

    public static NuGet.Packaging.Core.PackageDependency GetSdkPackageName([NotNull] string sdkName)
    {
      var packageName = TestPackagesAttribute.ParsePackageDependency(sdkName);
      return new NuGet.Packaging.Core.PackageDependency(TestDataFrameworkLocationHelper.SdkPackagePrefix + packageName.Id, packageName.VersionRange);
    }
  }
  
  /// <summary>
  /// Pins the Sharepoint package at "14.0", which ParsePackageDependency widens to 14.0 through
  /// 14.0.0.2147483647.
  /// </summary>
  public abstract class TestSharepointAttributeBase : TestPackagesAttribute, ITestFlavoursProvider, ITestPlatformProvider, ITestDataPackagesProvider
  {
    private const string SharepointPackageVersion = "14.0";

    protected TestSharepointAttributeBase()
      : base(TestDataFrameworkLocationHelper.SharepointPackageName + "/" + SharepointPackageVersion)
    {
    }

    public override IEnumerable<string> GetReferences(
      TargetFrameworkId targetFrameworkId,
      FileSystemPath testDataPath, NugetPackagesCache nugetPackagesCache)
    {
      // These four system assembly names are appended after the cached package references on every
      // call.
      return
        base.GetReferences(targetFrameworkId, testDataPath, nugetPackagesCache)
          .Concat(new[] {"System", "System.Data", "System.Web", "System.Web.Extensions"});
    }
    
    /// <summary>
    /// Always targets .NET Framework 4.0, regardless of the framework passed elsewhere.
    /// </summary>
    public TargetFrameworkId GetTargetFrameworkId()
    {
      return TargetFrameworkId.Create(FrameworkIdentifier.NetFramework, new Version(4, 0));
    }

    public abstract Guid[] GetProjectTypeGuids();

    protected override IEnumerable<string> GetPackageReferences(IPackageManager packageManager, IPackage package, NuGetFramework framework)
    {
      foreach (var path in base.GetPackageReferences(packageManager, package, framework))
        yield return path;

      // Added for each package in the local repository, built from that package's install path.
      yield return Path.Combine(packageManager.PathResolver.GetInstallPath(package), @"isapi\Microsoft.SharePoint.dll");
    }

    bool ITestDataPackagesProvider.Inherits => true;

    /// <summary>
    /// Data packages are the platform-compatible packages for the framework, followed by the
    /// Sharepoint package with its widened range.
    /// </summary>
    IEnumerable<NuGet.Packaging.Core.PackageDependency> ITestDataPackagesProvider.GetPackages(TargetFrameworkId targetFrameworkId) =>
      TestPlatformAttribute.GetCompatiblePackages(targetFrameworkId, null).Concat(Packages.Select(e => TestPackagesAttribute.ParsePackageDependency(e)));
  }

  public class TestVbSharepointAttribute : TestSharepointAttributeBase
  {
    public override IEnumerable<string> GetReferences(
      TargetFrameworkId targetFrameworkId,
      FileSystemPath testDataPath, NugetPackagesCache nugetPackagesCache)
    {
      // Adds the Visual Basic runtime assembly name after the Sharepoint references.
      return base.GetReferences(targetFrameworkId, testDataPath, nugetPackagesCache).Concat("Microsoft.VisualBasic");
    }

    public override Guid[] GetProjectTypeGuids()
    {
      return new[]
      {
        Flavours.WebApplicationFlavor.WebApplicationProject,
        Flavours.SharepointVbWorkflowFlavor.VbWorkflowProject
      };
    }
  }
  
  public class WebApplicationAttribute : Attribute, ITestFlavoursProvider
  {
    public Guid[] GetProjectTypeGuids()
    {
      // Flavours the project only as a web application.
      return new[] { Flavours.WebApplicationFlavor.WebApplicationProject };
    }

    public bool Inherits { get; set; }
  }
}
