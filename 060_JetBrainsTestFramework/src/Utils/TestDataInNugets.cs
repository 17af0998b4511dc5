/*
 * Lets tests obtain NuGet packages as test data, and restores test data that was moved out into
 * packages. ProcessPackages hashes the configured package sources, the target framework and the
 * requested dependencies into a cache key, so NugetPackagesCache builds an IPackageManager only
 * once per key. It does so through ProcessPackagesInternal, which walks each dependency with
 * ArtifactoryInstallWalker and installs the results with TestPackageManager. Both wrap their
 * repositories in HackedRepository, and resolved packages pass through HackPackage. DataPackage
 * defers that whole chain until a property is first read. The TestData.Nuspec methods find each
 * TestData.Nuspec under a test data folder and re-extract the matching package next to it, unless
 * local files are newer than the nuspec.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using JetBrains.Application;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Application.Extensions;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Build.Helpers.TeamCity;
using JetBrains.Diagnostics;
using JetBrains.Extension;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Special;
using JetBrains.Util.Storage;
using JetBrains.Util.Storage.Packages;
using JetBrains.Util.dataStructures;
using NuGet;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NUnit.Framework;
using ILogger = NuGet.ILogger;
using PackageDependency = NuGet.PackageDependency;
using PackageDependencyV4 = NuGet.Packaging.Core.PackageDependency;

namespace JetBrains.TestFramework.Utils
{
  public static class TestDataInNugets
  {
    #region Fields

    /// <summary>
    /// Resolution defaults exposed to callers. ProcessPackagesInternal passes the same values as
    /// literals instead of reading these constants, so editing a constant here does not change that
    /// path.
    /// </summary>
    public const bool allowPrereleaseVersions = true;
    public const bool ignoreDependencies = false;
    public const bool ignoreWalkInfo = true;
    public const bool allowUnlisted = false;
    public const DependencyVersion dependencyVersion = DependencyVersion.Lowest;

    /// <summary>
    /// One cache for the whole process, living for the eternal lifetime. PublicationOnly lets
    /// racing threads each run the factory, but only the first result is published and kept.
    /// </summary>
    private static readonly Lazy<NugetPackagesCache> ourPackagesCache =
      new Lazy<NugetPackagesCache>(() => new NugetPackagesCache(Lifetime.Eternal), LazyThreadSafetyMode.PublicationOnly);

    /// <summary>
    /// TryGetLocalRestoreSession returns null while this is false, so packages are then copied and
    /// expanded through the plain NuGet repository calls instead of a local restore session.
    /// </summary>
    public static readonly bool IsUsingLocalRestoreSession;
    /// <summary>
    /// Key under which one restore session is stored in each test's UserData, so repeated calls for
    /// the same test reuse that session.
    /// </summary>
    private static readonly Key<LocalRestoreNugetPackagesSession> LocalRestoreNugetPackagesSessionKey = new Key<LocalRestoreNugetPackagesSession>("LocalRestoreNugetPackagesSession");

    /// <summary>
    /// File name searched recursively under the test data folder; each match names a package whose
    /// contents are expanded into that file's directory.
    /// </summary>
    public static readonly string TestDataNuspecFile = "TestData.Nuspec";
    /// <summary>
    /// If the test data path itself has this name, TestDataNuspecRestore searches its parent
    /// instead. It is also created as a placeholder when fetching a package fails.
    /// </summary>
    public static readonly string TestDataGeneratedDir = "TestData.Generated.Dir";

    #endregion

    #region Methods

    /// <summary>
    /// Resolves a package from nuget while applying shell settings like {test}/app.package.config, as well as nuget.config in workspace parent directories.
    /// </summary>
    /// <exception cref="AssertionException">No NuGet.Config with a repositoryPath found at test data or parent directories.</exception>
    [NotNull]
    public static DataPackage GetDataPackage([NotNull] this BaseTestNoShell test, [NotNull] JetPackageIdentity package)
    {
      // Both arguments are checked up front because DataPackage stores them and resolves lazily,
      // so a null would otherwise surface only on first property access.
      if (test == null) throw new ArgumentNullException("test");
      if (package == null) throw new ArgumentNullException("package");
      // Nothing is downloaded here; the package is resolved and installed on the first read of a
      // DataPackage property.
      return new DataPackage(package, test.TestDataPath, TryGetLocalRestoreSession(test), ourPackagesCache);
    }

    /// <remarks> Looks for the packages.config to apply dependency constraint. </remarks>
    /// <exception cref="AssertionException">No NuGet.Config with a repositoryPath found at test data or parent directories.</exception>
    [NotNull]
    public static DataPackage GetDataPackage([NotNull] this BaseTestNoShell test, [NotNull] string id, [NotNull] string version)
    {
      if (test == null) throw new ArgumentNullException("test");
      if (version == null) throw new ArgumentNullException("version");
      // JetSemanticVersion.Parse throws on a malformed version string, so a bad version fails at
      // this call rather than later, on first use.
      return new DataPackage(new JetPackageIdentity(id, JetSemanticVersion.Parse(version)), test.TestDataPath, TryGetLocalRestoreSession(test), ourPackagesCache);
    }

    /// <summary>
    /// Installs the specified packages in the test data repository. <br/>
    /// Repeatedly call the function to install other packages into the same repository. <br/>
    /// This is the typical mode for tests with different nuget packages.
    /// </summary>
    public static IPackageManager InitDataPackages(NugetPackagesCache packagesCache, BaseTestNoShell test, IEnumerable<PackageDependencyV4> packages, FrameworkName targetFramework = null)
    {
      // Unlike the overload below, the caller supplies the cache, which lets a test keep packages
      // apart from the process-wide cache.
      return ProcessPackages(packagesCache, test.TestDataPath, targetFramework, packages, TryGetLocalRestoreSession(test));
    }

    /// Installs the specified packages in the test data repostory. <br/>
    /// Repeatedly call the function to install other packages into the same repository. <br/>
    /// This is the typical mode for tests with different nuget packages.
    public static IPackageManager InitDataPackages(this BaseTestNoShell test, IEnumerable<PackageDependencyV4> packages, FrameworkName targetFramework = null)
    {
      // Uses the process-wide cache, so identical requests from different tests share one package
      // manager.
      return ProcessPackages(ourPackagesCache.Value, test.TestDataPath, targetFramework, packages, TryGetLocalRestoreSession(test));
    }

    /// <summary>
    /// Forwards every repository member to the wrapped repository. Only ResolveDependency adds
    /// behaviour: it combines its own constraint provider with the caller's and runs the result
    /// through HackPackage.
    /// </summary>
    private class HackedRepository : IPackageLookup, IPackageRepository, IDependencyResolver, IServiceBasedRepository, ICloneableRepository, IOperationAwareRepository
    {
      [NotNull]private readonly IPackageRepository myRepository;
      private readonly IPackageConstraintProvider myConstraintProvider;

      public HackedRepository([NotNull] IPackageRepository repository,
        IPackageConstraintProvider constraintProvider = null)
      {
        myRepository = repository;
        myConstraintProvider = constraintProvider;
      }

      public IPackage ResolveDependency(PackageDependency dependency, IPackageConstraintProvider constraintProvider, bool allowPrereleaseVersions, bool preferListedPackages, DependencyVersion dependencyVersion)
      { // Prefer local
        // When both providers are present, AggregateConstraintProvider applies both; otherwise
        // whichever one is non-null is used, or null when neither is.
        var provider = myConstraintProvider != null
          ? constraintProvider != null
            ? new AggregateConstraintProvider(myConstraintProvider, constraintProvider)
            : myConstraintProvider
          : constraintProvider;
        var package = myRepository.ResolveDependency(dependency, provider, allowPrereleaseVersions, preferListedPackages, dependencyVersion);
        return HackPackage(package);
      }

      public IQueryable<IPackage> GetPackages()
      {
        return myRepository.GetPackages();
      }

      public void AddPackage(IPackage package)
      {
        myRepository.AddPackage(package);
      }

      public void RemovePackage(IPackage package)
      {
        myRepository.RemovePackage(package);
      }

      public string Source
      {
        get { return myRepository.Source; }
      }

      public PackageSaveModes PackageSaveMode
      {
        get { return myRepository.PackageSaveMode; }
        set { myRepository.PackageSaveMode = value; }
      }

      public bool SupportsPrereleasePackages
      {
        get { return myRepository.SupportsPrereleasePackages; }
      }

      public IPackageRepository Clone()
      {
        return myRepository.Clone();
      }

      public IDisposable StartOperation(string operation, string mainPackageId, string mainPackageVersion)
      {
        return myRepository.StartOperation(operation, mainPackageId, mainPackageVersion);
      }

      public bool Exists(string packageId, SemanticVersion version)
      {
        return myRepository.Exists(packageId, version);
      }

      public IPackage FindPackage(string packageId, SemanticVersion version)
      {
        return myRepository.FindPackage(packageId, version);
      }

      public IEnumerable<IPackage> FindPackagesById(string packageId)
      {
        return myRepository.FindPackagesById(packageId);
      }

      public IQueryable<IPackage> Search(string searchTerm, IEnumerable<string> targetFrameworks, bool allowPrereleaseVersions)
      {
        return myRepository.Search(searchTerm, targetFrameworks, allowPrereleaseVersions);
      }

      public IEnumerable<IPackage> GetUpdates(IEnumerable<IPackageName> packages, bool includePrerelease, bool includeAllVersions, IEnumerable<FrameworkName> targetFrameworks, IEnumerable<IVersionSpec> versionConstraints)
      {
        return myRepository.GetUpdates(packages, includePrerelease, includeAllVersions, targetFrameworks, versionConstraints);
      }
    }

    /// <summary>
    /// InstallWalker that ensures every package it resolves ends up in the local repository. With
    /// DependencyVersion.Lowest, it also forces the minimum version of a range when one exists.
    /// </summary>
    private class ArtifactoryInstallWalker : InstallWalker
    {
      private readonly IPackageConstraintProvider myConstraintProvider;
      /// <summary>
      /// When non-null, packages reach the local repository through this session's LocalRestore
      /// instead of Repository.AddPackage.
      /// </summary>
      [CanBeNull] private readonly LocalRestoreNugetPackagesSession myRessession;

      public ArtifactoryInstallWalker(
        IPackageRepository localRepository,
        IPackageRepository sourceRepository,
        IPackageConstraintProvider constraintProvider,
        FrameworkName targetFramework,
        ILogger logger,
        bool ignoreDependencies,
        bool allowPrereleaseVersions,
        DependencyVersion dependencyVersion, [CanBeNull] LocalRestoreNugetPackagesSession ressession)
        : base(new HackedRepository(localRepository), new HackedRepository(sourceRepository), constraintProvider, targetFramework, logger, ignoreDependencies, allowPrereleaseVersions, dependencyVersion)
      {
        myConstraintProvider = constraintProvider;
        myRessession = ressession;
      }

      /// <summary>
      /// Returning false makes dependency cycles tolerated instead of failing the walk.
      /// </summary>
      protected override bool RaiseErrorOnCycle
      {
        get { return false; }
      }

      /// <summary>
      /// Returning true lets the walk go on when a dependency cannot be resolved, instead of
      /// throwing at that dependency.
      /// </summary>
      protected override bool SkipDependencyResolveError
      {
        get { return true; }
      }

      /// <summary>
      /// Entry point per requested dependency. It picks a concrete source package for the version
      /// range, pins that exact version, then resolves the operations for it and its dependencies.
      /// </summary>
      public IPackage Walk(PackageDependency dependency)
      {
        try
        {
          // Finds the source package matching the range, which may be prerelease when allowed. The
          // final false argument is passed through to NuGet's FindPackage; a null result trips the
          // assertion just below.
          var package = SourceRepository.FindPackage(dependency.Id, dependency.VersionSpec, null, AllowPrereleaseVersions, false);
          Assert.NotNull(package, "Can't resolve dependency {0}", dependency);
          // Re-resolving with an exact VersionSpec routes the package through the overridden
          // ResolveDependency, so it is copied locally and returned as the local instance.
          var targetPackage = ResolveDependency(new PackageDependency(package.Id, new VersionSpec(package.Version)));
          Assert.NotNull(targetPackage, "Can't resolve package {0}", package);
          ResolveOperations(targetPackage);
          return targetPackage;
        }
        catch (Exception exception)
        {
          // On failure, every package the walker has marked is attached to the exception data as
          // Package.#0, Package.#1 and so on. Each is prefixed "+ " if visited and "- " if not, so
          // the report shows how far the walk got.
          var n = 0;
          foreach (var package in Marker.Packages)
            exception.AddDataUnsafe("Package.#" + n++, (Marker.IsVisited(package) ? "+ " : "- ") + package.GetFullName());
          throw;
        }
      }

      /// <summary>
      /// Called by the base walker for every dependency. It returns null when the base finds
      /// nothing, which SkipDependencyResolveError then tolerates.
      /// </summary>
      protected override IPackage ResolveDependency(PackageDependency dependency)
      {
        var package = base.ResolveDependency(dependency);
        if (package == null)
          return null;
        var versionSpec = dependency.VersionSpec;
        // Example: for a range [1.2, ) the base may pick 1.5. Because 1.5 differs from the
        // inclusive minimum 1.2, the source is asked again with Lowest. If that also yields
        // nothing, the 1.5 package is kept.
        if (DependencyVersion == DependencyVersion.Lowest && versionSpec != null && versionSpec.IsMinInclusive
            && package.Version != versionSpec.MinVersion)
        {
          // resolved and minimal version packages are different, try to resolve min version explicit from source repository
          package = SourceRepository.ResolveDependency(dependency, myConstraintProvider, AllowPrereleaseVersions, preferListedPackages: true, dependencyVersion: DependencyVersion) ?? package;
        }
        // Without a session, the package is copied into the local repository only when missing, so
        // repeated walks of the same package do not copy it again.
        if (myRessession == null)
        {
          if (!Repository.Exists(package))
            Repository.AddPackage(package);
        }
        else
        {
          // With a session, restoring must leave the package in the local repository; if it does
          // not, an exception is thrown at once instead of letting a later install fail.
          myRessession.LocalRestore(package.ToNugetPackageFileItem(), OnError.Throw);
          if (!Repository.Exists(package))
            throw new InvalidOperationException(string.Format("Expecting the package {0} to exist after we restore it.", package));
        }
        // A package that came from a remote source is swapped for the copy now in the local
        // repository, so callers always get an object backed by local files.
        if (!(package is LocalPackage))
          package = Repository.FindPackage(package.Id, package.Version);
        return HackPackage(package);
      }
    }

    /// <summary>
    /// PackageSorter whose resolved dependencies pass through HackPackage, matching how the walker
    /// and the manager treat packages.
    /// </summary>
    public class TestPackageSorter : PackageSorter
    {
      public TestPackageSorter(FrameworkName targetFramework) : base(targetFramework) {}

      protected override IPackage ResolveDependency(PackageDependency dependency)
      {
        return HackPackage(base.ResolveDependency(dependency));
      }
    }

    /// <summary>
    /// Package manager whose source and local repositories are both wrapped with the shared
    /// constraint provider. Every install is pinned to the target framework given at construction.
    /// </summary>
    private class TestPackageManager : PackageManager, IPackageManager
    {
      private readonly FrameworkName myTargetFramework;
      [CanBeNull] private readonly LocalRestoreNugetPackagesSession myRessession;

      public TestPackageManager(
        [CanBeNull] IPackageConstraintProvider constraintProvider,
        IPackageRepository sourceRepository,
        IPackagePathResolver pathResolver,
        IFileSystem fileSystem,
        IPackageRepository localRepository,
        [CanBeNull] FrameworkName targetFramework,
        [CanBeNull] LocalRestoreNugetPackagesSession ressession)
        : base(new HackedRepository(sourceRepository, constraintProvider), pathResolver, fileSystem, new HackedRepository(localRepository, constraintProvider))
      {
        myTargetFramework = targetFramework;
        myRessession = ressession;
      }

      public override void InstallPackage(IPackage package, bool ignoreDependencies, bool allowPrereleaseVersions)
      {
        // The framework-less base overload is redirected to the framework-aware one, so every
        // install uses myTargetFramework with ignoreWalkInfo false.
        base.InstallPackage(HackPackage(package), myTargetFramework, ignoreDependencies, allowPrereleaseVersions, false);
      }

      void IPackageManager.InstallPackage(IPackage package, bool ignoreDependencies, bool allowPrereleaseVersions, bool ignoreWalkInfo)
      {
        // Explicit interface implementation; ProcessPackagesInternal calls this one through an
        // IPackageManager variable, and it passes ignoreWalkInfo on to the base.
        base.InstallPackage(HackPackage(package), myTargetFramework, ignoreDependencies, allowPrereleaseVersions, ignoreWalkInfo);
      }

      protected override void OnExpandFiles(PackageOperationEventArgs e)
      {
        try
        {
          // With a session, file expansion is replaced by the session's local restore, so the base
          // expansion does not run.
          if (myRessession == null)
            base.OnExpandFiles(e);
          else
            myRessession.LocalRestore(e.Package.ToNugetPackageFileItem(), OnError.Throw);
        }
        catch (Exception exception)
        {
          // The package name is attached to the exception before rethrowing, so a failure while
          // expanding many packages shows which one caused it.
          exception.AddDataUnsafe("package", e.Package.GetFullName());
          throw;
        }
      }

      /// <summary>
      /// Empty body, so the base uninstall step never runs for packages this manager installs.
      /// </summary>
      protected override void ExecuteUninstall(IPackage package) {}
    }

    /// Allows for simple storage of the Nuget package in the same directory (e.g. along with the Platform.nuspec and the Platform.expand.dir). <br/>
    /// Call either InitDataPackages or GetDataPackage typically from {@link IncludeTestDataAttribute}.
    /// <rereturns> Empty repository when there are no packages to install.</rereturns>
    public static IPackageManager ProcessPackages(NugetPackagesCache packagesCache, FileSystemPath testDataPath, [CanBeNull] FrameworkName framework, IEnumerable<PackageDependencyV4> packages, [CanBeNull] LocalRestoreNugetPackagesSession session)
    {
      // The sources are hashed separately and fed in as one value, so the key changes whenever any
      // configured source URL changes.
      var settingsHash = new Hash();
      var settings = testDataPath.GetNugetSettingsFromDirectory();
      var sourceProvider = new PackageSourceProvider(settings);
      foreach (var s in sourceProvider.LoadPackageSources())
        settingsHash.PutString(s.Source);
      settingsHash.Finish();
      var hash = new Hash();
      hash.PutHash(settingsHash);
      // A null framework adds nothing to the hash, so it gets a key of its own, distinct from any
      // explicit framework.
      if (framework != null)
        hash.PutInt(framework.GetHashCode());
      // Duplicates are folded using PackageDependencyComparer before hashing, so listing the same
      // dependency twice gives the same key as listing it once. The same set is passed to the
      // factory.
      var materializedPackages = packages.ToJetHashSet(b => b, PackageDependencyComparer.Default);
      foreach (var package in materializedPackages)
        hash.PutString(package.ToString());
      hash.Finish();
      // The factory runs only when the cache has no manager for this key. It receives a temporary
      // path from the cache for the installed package references.
      return packagesCache.GetOrCreatePackageManager(hash, tempPath => ProcessPackagesInternal(settings, sourceProvider, tempPath, framework, materializedPackages, session));
    }

    /// <summary>
    /// Builds and fills a package manager. The local repository is the repository path from
    /// settings; sources are the configured feeds plus that local repository. Failures are
    /// annotated with sources, temporary path and framework.
    /// </summary>
    private static IPackageManager ProcessPackagesInternal(ISettings settings, IPackageSourceProvider sourceProvider, FileSystemPath tempDataPath, [CanBeNull] FrameworkName framework, [NotNull] ICollection<PackageDependencyV4> packages, [CanBeNull] LocalRestoreNugetPackagesSession session)
    {
      try
      {
        ILogger logger = NuGet.NullLogger.Instance;
        // Throws AssertionException when the settings have no repository path and the product home
        // directory environment variable is empty.
        var defaultRepositoryPath = GetPackagesFolder(settings, null);
        var localNuget = new JetPathFileSystem(defaultRepositoryPath) {Logger = logger};
        var localPathResolver = new DefaultPackagePathResolver(localNuget);
        var localRepository = new SharedPackageRepository(localPathResolver, localNuget, NullFileSystem.Instance, NullFileSystem.Instance);
        var ressession = session;
        // Failing feeds are ignored, and the local repository is appended, so packages already on
        // disk can still be found when every remote feed is down.
        var sourceRepository =
          new AggregateRepository(sourceProvider.CreateAggregateRepository(JetPackageRepositoryFactory.Default, ignoreFailingRepositories: true).Repositories.Concat(localRepository))
          {IgnoreFailingRepositories = true};
        // Keyed by id and version, so two dependencies resolving to the same package install it
        // only once. A HashSet's enumeration order is not defined by its contract, so install
        // order is not guaranteed to match request order.
        var installOrder = new HashSet<IPackage>(JetBrains.Application.BuildScript.NuGetHelpers.JetPackageEqualityComparer.IdAndVersion);
        var constraintProvider = new DefaultConstraintProvider();
        // Only dependencies with no Include value become constraints. The constraint provider is
        // shared by the walker and the package manager, so both apply the same version limits.
        foreach (var package in packages)
          if (package.Include == null)
            constraintProvider.AddConstraint(package.Id, package.VersionRange.ToV2());
        var walker = new ArtifactoryInstallWalker(localRepository, sourceRepository, constraintProvider, framework, logger, false, true, DependencyVersion.Lowest, ressession);
        IPackageRepository source = null;
        // The remote aggregate becomes the manager's source only if some newly added walked
        // package is not already a LocalPackage. Otherwise the manager works against the local
        // repository alone.
        foreach (var package in packages)
        {
          var targetPackage = walker.Walk(package.ToV2());
          if (installOrder.Add(targetPackage) && !(targetPackage is LocalPackage) && source == null)
            source = sourceRepository;
        }
        // Package references go into a fresh temporary directory under the cache-supplied path, so
        // separate managers do not write to the same folder.
        var targetNuget = new JetPathFileSystem(FileSystemDefinition.CreateTemporaryDirectory(tempDataPath));
        var client = new PackageReferenceRepository(targetNuget, null, localRepository);
        IPackageManager testPackageManager =
          new TestPackageManager(constraintProvider, source ?? localRepository, localPathResolver, localNuget, client, framework, ressession)
          {CheckDowngrade = false, DependencyVersion = DependencyVersion.Lowest, Logger = logger};
        // Asserts after each install that the package is in the local repository, which the
        // walker's ResolveDependency is meant to have ensured.
        testPackageManager.PackageInstalled +=
          (sender, args) => Assert.True(((IPackageRepository)localRepository).Exists(args.Package), "Package {0} should be in local repository", args.Package);
        if (!(logger is NuGet.NullLogger))
        {
          testPackageManager.PackageInstalling +=
            (sender, args) => ((IPackageManager)sender).Logger.Log(MessageLevel.Debug, "Package {0} installing to {1}", args.Package, args.InstallPath);
          testPackageManager.PackageInstalled +=
            (sender, args) => ((IPackageManager)sender).Logger.Log(MessageLevel.Debug, "Package {0} installed to {1}", args.Package, args.InstallPath);
          testPackageManager.PackageUninstalling +=
            (sender, args) => ((IPackageManager)sender).Logger.Log(MessageLevel.Debug, "Package {0} uninstalling from {1}", args.Package, args.InstallPath);
          testPackageManager.PackageUninstalled +=
            (sender, args) => ((IPackageManager)sender).Logger.Log(MessageLevel.Debug, "Package {0} uninstalled from {1}", args.Package, args.InstallPath);
        }
        logger.Log(MessageLevel.Info, "Using {0} root for test packages", localNuget.Root);
        // Each walked package is installed with dependencies, prerelease allowed and walk info
        // ignored, in the set's enumeration order.
        foreach (var package in installOrder)
          testPackageManager.InstallPackage(package, ignoreDependencies: false, allowPrereleaseVersions: true, ignoreWalkInfo: true);
        return testPackageManager;
      }
      catch (Exception exception)
      {
        // Sources are numbered from 1 here (++i), unlike the walker's package list, which starts
        // at 0.
        var i = 0;
        foreach (var s in sourceProvider.LoadPackageSources())
          exception.AddDataUnsafe("NuGet.Source.#" + ++i, s.ToString());
        exception.AddDataUnsafe("TempDataPath", tempDataPath);
        exception.AddDataUnsafe("Framework", framework);
        throw;
      }
    }

    /// <summary>
    /// When a LocalPackage declares a MinClientVersion above the running NuGet version, reflection
    /// overwrites that property with the running version. This keeps NuGet's minimum-client check
    /// from rejecting it. Any other package is returned unchanged.
    /// </summary>
    private static IPackage HackPackage(IPackage package)
    {
      if (package is LocalPackage && Constants.NuGetVersion < package.MinClientVersion)
      {
        var property = typeof(LocalPackage).GetProperty("MinClientVersion", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
        property.SetValue(package, Constants.NuGetVersion);
      }
      return package;
    }

    #endregion

    /// <summary>
    /// Lazily installed test package. Reading any property triggers installation once;
    /// PublicationOnly means racing threads may each run the install, but only the first result is
    /// kept.
    /// </summary>
    public class DataPackage
    {
      private readonly Lazy<NugetPackageFileItem> myFile;
      private readonly JetPackageIdentity myIdentity;
      [CanBeNull] private readonly LocalRestoreNugetPackagesSession mySession;
      private readonly Lazy<IPackageManager> myInitialized;
      private readonly Lazy<FileSystemPath> myLocalpath;
      private readonly Lazy<IPackage> myNupkg;

      public DataPackage([NotNull] JetPackageIdentity identity, [NotNull] FileSystemPath testdata, [CanBeNull] LocalRestoreNugetPackagesSession session, [NotNull] Lazy<NugetPackagesCache> cache)
      {
        if (identity == null) throw new ArgumentNullException("identity");
        if (testdata == null) throw new ArgumentNullException("testdata");
        if (cache == null) throw new ArgumentNullException("cache");
        myIdentity = identity;
        mySession = session;
        // A single dependency on this id, with no target framework, goes through ProcessPackages.
        // A null version gives a null VersionSpec rather than an exact version.
        myInitialized = new Lazy<IPackageManager>(() => ProcessPackages(cache.Value, testdata, null, new[]
        {
          new PackageDependency(identity.Id, identity.Version != null ? identity.Version.ToVersionSpec() : null).ToV4()
        }, mySession), LazyThreadSafetyMode.PublicationOnly);
        // Looks the package up in the installed manager's local repository by id and version. A
        // missing package throws with the given message instead of returning null.
        myNupkg = new Lazy<IPackage>(() => myInitialized.Value.LocalRepository.FindPackage(identity.Id, identity.Version.ToNuSemanticVersion()).NotNull("Cannot find the already-retrieved package."), LazyThreadSafetyMode.PublicationOnly);
        // The expanded directory is the manager's install path for the found package; a null path
        // throws.
        myLocalpath = new Lazy<FileSystemPath>(() => (FileSystemPath)myInitialized.Value.PathResolver.GetInstallPath(myNupkg.Value).NotNull("Could not resolve the package installpath."), LazyThreadSafetyMode.PublicationOnly);
        myFile = new Lazy<NugetPackageFileItem>(() => myNupkg.Value.ToNugetPackageFileItem(), LazyThreadSafetyMode.PublicationOnly);
      }

      [NotNull]
      public FileSystemPath LocallyExpandedDir
      {
        get { return myLocalpath.Value; }
      }

      /// <summary>
      /// Hidden from IntelliSense but still public; reading it forces the install like the other
      /// properties.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never), NotNull]
      public IPackageManager OriginalPackageManager
      {
        get { return myInitialized.Value; }
      }

      [NotNull]
      public NugetPackageFileItem PackageFile
      {
        get { return myFile.Value; }
      }

      [NotNull]
      public IPackage PackageObject
      {
        get { return myNupkg.Value; }
      }

      public override string ToString()
      {
        return string.Format("Test Data Package {0}", myIdentity);
      }
    }

    #region Forward "Nuget.Core.dll" to "NuGet.WinETW/Nuget.Utility.dll"

    /// <summary>
    /// Repository path lookup, in order: settings (read from pathTestData when no settings are
    /// given), then the product home environment variable plus the packages folder, then the
    /// directory above pathTestData holding the product home marker plus the packages folder. If
    /// all are empty, it throws AssertionException.
    /// </summary>
    [NotNull]
    private static FileSystemPath GetPackagesFolder([Optional] ISettings settings, [Optional] FileSystemPath pathTestData)
    {
      FileSystemPath repositoryDir = null;
      if (settings == null && !pathTestData.IsNullOrEmpty())
        settings = pathTestData.GetNugetSettingsFromDirectory();
      if (settings != null)
      {
        // http://docs.nuget.org/docs/reference/nuget-config-file#-repository-path-
        // even http://docs.nuget.org/docs/reference/command-line-reference#Install_Command
        repositoryDir = FileSystemPath.TryParse(settings.GetRepositoryPath(), FileSystemPathInternStrategy.INTERN);
        if (repositoryDir.IsNullOrEmpty())
        {
          // This fallback is reached only when settings exist but name no repository path.
          var productDir = Environment.GetEnvironmentVariable(AllAssembliesLocator.ProductHomeDirEnvironmentVariableName);
          if (!StringUtil.IsNullOrEmpty(productDir))
            repositoryDir = FileSystemPath.Parse(productDir, FileSystemPathInternStrategy.INTERN).Combine(JetBrains.Application.BuildScript.NugetApplicationPackageConvention.Const.Folder.PackagesFolder, FileSystemPathInternStrategy.INTERN);
        }
      }
      // This fallback needs pathTestData, so the call from ProcessPackagesInternal, which passes
      // null, cannot reach it.
      if (repositoryDir.IsNullOrEmpty() && !pathTestData.IsNullOrEmpty())
      {
        var dirHomeMarker = pathTestData.TryGetDirectoryNameOfFileAbove(AllAssembliesLocator.ProductHomeDirMarkerFile);
        if (!dirHomeMarker.IsNullOrEmpty())
          repositoryDir = dirHomeMarker / JetBrains.Application.BuildScript.NugetApplicationPackageConvention.Const.Folder.PackagesFolder;
      }
      if (repositoryDir.IsNullOrEmpty())
        throw new AssertionException("Specify repository path https://docs.nuget.org/consume/nuget-config-file#-repository-path-");
      return repositoryDir;
    }

    /// <summary>
    /// Returns null unless IsUsingLocalRestoreSession is set. Otherwise one session per test object
    /// is created under the UserData lock and tied to the test fixture lifetime, so the session
    /// ends with the fixture.
    /// </summary>
    [CanBeNull]
    private static LocalRestoreNugetPackagesSession TryGetLocalRestoreSession([NotNull] BaseTestNoShell basetest)
    {
      if (basetest == null) throw new ArgumentNullException("basetest");
      if (!IsUsingLocalRestoreSession)
        return null;
      return basetest.UserData.GetOrCreateDataUnderLock(LocalRestoreNugetPackagesSessionKey, basetest, bt => new LocalRestoreNugetPackagesSession(bt.TestFixtureLifetime,
        GetPackagesFolder(pathTestData: bt.TestDataPath), new TaskHost(bt.TestFixtureLifetime), LocalRestoreNugetPackagesCentralCache.CreateInLocalAppDataIfSoftLinksSupported()));
    }

    #endregion

    #region TestData.Nuspec

    /// <summary>
    /// Entry point that restores the test data for every TestData.Nuspec under the test's data
    /// folder, one file at a time.
    /// </summary>
    public static void TestDataNuspecRestore([NotNull] BaseTestNoShell basetest)
    {
      if (basetest == null)
        throw new ArgumentNullException("basetest");
      var timer = Stopwatch.StartNew();
      FileSystemPath dirTestData;
      // Tests whose TestDataPath throws NotSupportedException or NotImplementedException are
      // skipped quietly; any other exception propagates.
      try
      {
        dirTestData = basetest.TestDataPath;
      }
      catch (NotSupportedException)
      {
        // not implemented (serverside)
        return;
      }
      catch (NotImplementedException)
      {
        // not implemented (serverside)
        return;
      }
      if (dirTestData.IsNullOrEmpty())
        return;
      if (dirTestData.Name == TestDataGeneratedDir)
        dirTestData = dirTestData.Parent;
      // The search is recursive, so nuspec files in nested folders are each restored into their
      // own directory.
      var filesTestDataNuspec = dirTestData.GetChildFiles(TestDataNuspecFile, PathSearchFlags.RecurseIntoSubdirectories);
      foreach (var fileTestDataNuspec in filesTestDataNuspec)
        TestDataNuspecRestore_Spec(fileTestDataNuspec, basetest);
      timer.Stop();
      // The elapsed time is reported as a build statistic only when running under TeamCity. It
      // covers all nuspec files for this test, including the path lookup and search.
      if (TeamCityProperties.GetIsRunningInTeamCity())
        TeamCityMessages.BeginMessage("buildStatisticValue").Param("key", "TestDataNuspecRestore").Param("value", timer.ElapsedMilliseconds.ToString()).Send();
    }

    /// <summary>
    /// Restores one nuspec. The package is skipped when any unpacked file is newer than the nuspec.
    /// It is backed up and re-extracted when unpacked files exist but none are newer, and simply
    /// extracted when none exist.
    /// </summary>
    private static void TestDataNuspecRestore_Spec([NotNull] FileSystemPath pathSpec, [NotNull] BaseTestNoShell basetest)
    {
      if (pathSpec == null) throw new ArgumentNullException("pathSpec");
      if (basetest == null) throw new ArgumentNullException("basetest");
      // The nuspec's modification time is the reference point: package files on disk that are
      // newer count as local edits.
      var stampNuspec = pathSpec.FileModificationTimeUtc;
      var dirExpand = pathSpec.Directory;
      PackageIdentity identity;
      try
      {
        identity = pathSpec.ReadStream(stream => new NuspecReader(stream)).GetIdentity();
      }
      catch (Exception ex)
      {
        throw new InvalidOperationException(string.Format("Could not read the {0} file at {1} to retrieve the test data which has been taken out to Nuget.", TestDataNuspecFile.QuoteIfNeeded(), pathSpec.QuoteIfNeeded()), ex);
      }
      // The helper command script is written before fetching, so it is in place even when the
      // fetch fails.
      TestDataNuspecRestore_Spec_WriteCmd(dirExpand);
      SimpleFileItem sfiNupkg;
      try
      {
        sfiNupkg = NuGetRestoreHelper.RestoreAndGetNupkgItem(basetest.TestDataPath, identity);
      }
      catch (Exception ex)
      {
        // If the expand directory has no subdirectories, a TestData.Generated.Dir placeholder is
        // created. Errors while doing so are swallowed so that the wrapped fetch error below is
        // what gets reported.
        Logger.CatchSilent(() => { if (dirExpand.GetChildDirectories().IsEmpty()) (dirExpand / TestDataGeneratedDir).CreateDirectory(); });
        throw new InvalidOperationException(string.Format("Could not fetch the package {0} to retrieve the test data which has been taken out to Nuget, envoy file {1}.", GeneralUtil.QuoteIfNeeded(identity), pathSpec.QuoteIfNeeded()), ex);
      }
      // Existing files are indexed by path relative to the expand directory, so they can be
      // matched directly against package part paths.
      var lookupExistingFiles = dirExpand.GetChildren("*", PathSearchFlags.RecurseIntoSubdirectories | PathSearchFlags.ExcludeHidden).ToDictionary(ded => ded.RelativePath, ded => ded);
      var isAnyExists = false;
      var isAnyNewer = false;
      var dirsInPackage = new JetHashSet<RelativePath>();
      // First pass only inspects entries. Entries sharing the nuspec's extension are ignored. Each
      // nested entry records its top-level folder, so "Src/a.cs" adds "Src" while "readme.txt"
      // adds nothing. Names containing ".Generated." are never compared.
      sfiNupkg.EnumNugetEntriesStream(default(NugetPackageIntrospection.FilterFlags), (partPaths, stream) =>
      {
        if (partPaths.PartPath.ExtensionNoDot == pathSpec.ExtensionNoDot)
          return;
        if (!partPaths.PartPath.Parent.IsEmpty)
          dirsInPackage.Add((RelativePath)partPaths.PartPath.Components.FirstOrEmpty.ToString());
        if (partPaths.PartPath.Name.IndexOf(".Generated.", StringComparison.InvariantCultureIgnoreCase) >= 0)
          return;
        DirectoryEntryData entryData;
        if (!lookupExistingFiles.TryGetValue(partPaths.PartPath, out entryData))
          return;
        isAnyExists = true;
        if (entryData.FileModificationTimeUtc > stampNuspec)
          isAnyNewer = true;
      });
      // Guards against an empty top-level folder entry, so the directory loop never resolves a
      // folder to the expand directory itself.
      dirsInPackage.Remove(RelativePath.Empty);
      // When some package file exists locally and at least one of them is newer than the nuspec,
      // the method returns and leaves the local copies untouched.
      if (isAnyExists)
        if (!isAnyNewer)
        {
          // Colons in the sortable UTC timestamp are replaced so the backup folder name is valid
          // on Windows. Each backup gets its own folder.
          var dirBackup = dirExpand / string.Format("~Backup.{0}.Generated.Dir", DateTime.UtcNow.ToString("s").Replace(':', '-'));
          // Only the package's top-level folders are backed up, because those are the only ones
          // deleted below; loose files at the package root are just overwritten.
          foreach (var redir in dirsInPackage)
          {
            var dirFile = dirExpand / redir;
            if (dirFile.ExistsDirectory)
              dirFile.Copy(dirBackup / redir, true);
          }
        }
        else
          return;
      // Whole top-level folders are removed before extraction, so files no longer in the package
      // do not linger inside them.
      dirsInPackage.Select(redir => dirExpand / redir).ForEach(dir => dir.Delete());
      // Second pass writes every entry the enumeration yields to its part path under the expand
      // directory.
      sfiNupkg.EnumNugetEntriesStream(default(NugetPackageIntrospection.FilterFlags), (partPaths, stream) => (dirExpand / partPaths.PartPath).WriteStream(sout => stream.CopyStream(sout)));
    }

    /// <summary>
    /// Writes a .cmd next to the nuspec that runs the repository's TestData.Nuspec.Update.ps1. It
    /// does nothing when the product home marker or that script cannot be found.
    /// </summary>
    private static void TestDataNuspecRestore_Spec_WriteCmd(FileSystemPath dirExpand)
    {
      var dirHomeMarker = dirExpand.TryGetDirectoryNameOfFileAbove(AllAssembliesLocator.ProductHomeDirMarkerFile);
      if (dirHomeMarker.IsNullOrEmpty())
        return;
      var pathCmd = dirHomeMarker.GetDevKitScriptsDir() / "TestData.Nuspec.Update.ps1";
      if (!pathCmd.ExistsFile)
        return;
      // The script text is built in memory first, so the file is handed over whole to the write
      // call below.
      var content = new ChunkedMemoryStream();
      using (var w = new StreamWriter(content, Encoding.ASCII))
      {
        w.WriteLine(@"@REM Execute this batch file to update the TestData.Nuspec with a new version, make the package, and upload it to the server.");
        w.WriteLine(@"@REM You MUST have the package files extracted before doing that, e.g. by running the test with the existing TestData.Nuspec.");
        // %~dp0 expands to the batch file's own directory, so the script path, made relative to
        // the expand directory, still works wherever the folder is checked out.
        w.WriteLine(@"@powershell -NoProfile -ExecutionPolicy RemoteSigned -File ""%~dp0{0}"" ""%~dp0\"" %*", pathCmd.MakeRelativeTo(dirExpand));
      }
      var sfi = new SimpleFileItem((RelativePath)"TestData.Nuspec.Update.Generated.cmd", content);
      // The in-memory content is written through WriteToDirectoryIfDirtyWithMoveAside, with
      // default file-check options.
      sfi.WriteToDirectoryIfDirtyWithMoveAside(dirExpand, null, default(SimpleFileItemEx.FileCheck));
    }

    #endregion
  }
}
