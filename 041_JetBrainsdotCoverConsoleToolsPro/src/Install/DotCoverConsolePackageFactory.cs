/*
 * Build step that makes the command-line tools distributions from the input NuGet packages. It
 * finds the console tools subplatform package, gathers it with its related packages and extracts
 * their files. It filters those files through the package filter, then adds the plugin XML and an
 * identity file. The same file set becomes both a zip and a NuGet package, each wrapped as a
 * console package output. Push artifacts for the CDN, the NuGet gallery and the listed package id
 * start as empty arrays. They are filled only when the build flavor and the deployed products call
 * for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Install;
using JetBrains.Application.BuildScript.NuGetHelpers;
using JetBrains.Application.BuildScript.PreCompile.ManagedProjectsStuffing.DevKit;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Application.Deploy;
using JetBrains.Application.Install.Installable;
using JetBrains.Build;
using JetBrains.dotCover.ConsoleTools.Product.BuildScript;
using JetBrains.dotCover.Shared.BuildScript;
using JetBrains.Extension;
using JetBrains.Util;
using JetBrains.Util.Special;
using JetBrains.Util.Storage;
using JetBrains.Util.Storage.Packages;
using NuGet;

namespace JetBrains.dotCover.ConsoleTools.Product.Install
{
  public static class DotCoverConsolePackageFactory
  {
    /// <summary>
    /// Id of the NuGet package this step produces; it is also the id passed to the listed-package
    /// push artifact.
    /// </summary>
    private const string ConsoleToolsPackageId = "JetBrains.dotCover.CommandLineTools";

    /// <summary>
    /// Used both to find the source package id in CollectPackages and to fetch its metadata in
    /// GetRelevantPackageMetadata.
    /// </summary>
    private static readonly SubplatformName ourSubplatformName =
      new SubplatformName(RelativePath.Parse("dotCover\\ConsoleTools"));

    [BuildStep]
    public static void CreateDotCoverConsolePackages(InputPackage[] inputPackages,
      BuildVersionSuffix buildVersionSuffix,
      DeployedFilesNamingScheme naming,
      out DotCoverConsolePackage[] outputPackages,
      ILogger logger,
      BuildChainFlavor buildChainFlavor,
      ProductsToDeploy productsToDeploy,
      out PushToMelbeTraCdnArtifact[] pushToMelbeTraCdnArtifact,
      out PushToNugetGalleryArtifact[] pushToNugetGalleryArtifacts,
      out PushToListedPackageIdArtifact[] pushToListedPackageIdArtifact)
    {
      logger.Info("dotCover console packages are being constructed");

      // Loads every input package and wraps it as a gallery package, forming the pool that related
      // packages are resolved from.
      var allPackages = new InstallablePackages(
        inputPackages.Select(inp => (IGalleryPackage) new NugetGalleryPackage(inp.Package.Load())).AsList(),
        WaveInfo.Current);

      logger.Verbose("Available packages:" + Environment.NewLine + string.Join(Environment.NewLine,
        allPackages.InstallablePackageList.Select(p => $"{p.PackageMetadata.Id} v{p.PackageMetadata.Version}"
      ).ToArray()));

      // The set drops duplicates that CollectRelatedPackages might return.
      var targetPackages = CollectPackages(allPackages, ourSubplatformName, logger).AsSet();
      var filesSet = CollectFiles(inputPackages, targetPackages, logger).ToArray();
      // The plugin XML is appended only after filtering because its name is not in the filter list
      // and would otherwise be dropped. The identity file on the next statement bypasses the
      // filter the same way.
      filesSet = filesSet
        .Where(file => DotCoverConsolePackageFilter.Accepts(file.RelativePath.FullPath))
        .Concat(GetTeamCityPluginXml()).ToArray();

      filesSet = filesSet.Add(DeploymentPackagingIdentityFiles.RenderIdentityFile(buildVersionSuffix));

      // Throws if the subplatform package is missing. When CollectPackages has already logged an
      // error and returned an empty set, the step fails here.
      var packageMetadata = GetRelevantPackageMetadata(targetPackages);
      var version = DotCoverBuildConstants.ProductSemanticVersion;
      // The NuGet version is built from the product semantic version's numeric parts plus the
      // build's prerelease metadata. The zip name uses the full marketing version instead.
      var complatiableVersion = new JetSemanticVersion(version.ToVersion4Lossy().Clone(3), buildVersionSuffix.PrereleaseMetadata, null);
      var archiveName = naming.CompanyName().Name("dotCover").Name("CommandLineTools").FullMarketingVersion().Extension("zip").Render();
      // Each create method assigns its own push out-parameters, so all out values are set by the
      // time this array is built.
      outputPackages = new[]
      {
        CreateZip(archiveName, filesSet, buildChainFlavor, productsToDeploy, naming, out pushToMelbeTraCdnArtifact),
        CreateNuget(filesSet, buildChainFlavor, productsToDeploy, packageMetadata, complatiableVersion.ToNuSemanticVersion(), out pushToNugetGalleryArtifacts, out pushToListedPackageIdArtifact),
      };
    }

    /// <summary>
    /// Finds the first package whose id matches the subplatform id, ignoring case, and returns it
    /// together with its related packages. If no package matches, it logs an error and returns an
    /// empty list instead of throwing.
    /// </summary>
    private static IEnumerable<InstallablePackage> CollectPackages(InstallablePackages allPackages, SubplatformName subplatformName, ILogger logger)
    {
      var packageId = AllAssembliesLocator.GetSubplatformPackageId(subplatformName, "JetBrains");
      var targetPackage =
        allPackages.InstallablePackageList.FirstOrDefault(
          x => string.Equals(x.PackageMetadata.Id, packageId, StringComparison.InvariantCultureIgnoreCase));
      if (targetPackage != null)
        return allPackages.CollectRelatedPackages(new[] { targetPackage });

      logger.Error("{0} package not found (id {1})", ourSubplatformName, packageId);
      return EmptyList<InstallablePackage>.Instance;
    }

    private static IEnumerable<SimpleFileItem> CollectFiles(IEnumerable<InputPackage> inputPackages,
      IEnumerable<InstallablePackage> targetPackages, ILogger logger)
    {
      // Remove serves as both the test and the bookkeeping. An input is kept only when its id and
      // version pair is still in the set, so a second input with the same pair is skipped.
      var hashIncluded =
        targetPackages.Select(p => Pair.Of(p.PackageMetadata.Id, p.PackageMetadata.Version)).ToJetHashSet();
      // Each selected input must also implement IHaveNugetPackageFileItem, or the Cast throws once
      // the sequence is enumerated.
      var packs = inputPackages.Where(
          input => hashIncluded.Remove(Pair.Of(input.GetId(), input.GetVersion())))
        .Cast<IHaveNugetPackageFileItem>();

      // When two packages supply the same path, the extractor picks one file and this callback
      // only logs a warning naming the candidates and the choice.
      var files = NugetHelpersShell.ExtractFilesFromPackages(packs.AsCollection(), conflict =>
      {
        logger.Warn(string.Format("Conflict over path {0} between packages {1}. Choosing {2}.", conflict.Path.QuoteIfNeeded(),
          conflict.Candidates.AsEnumerable().Select(t => t.Package.GetFullName()).QuoteSetIfNeeded(),
          conflict.ChosenFile.Package.GetFullName().QuoteIfNeeded()));
      });
      return files;
    }

    private static PackageMetadata GetRelevantPackageMetadata(IEnumerable<InstallablePackage> inputPackages)
    {
      var packageId = AllAssembliesLocator.GetSubplatformPackageId(ourSubplatformName, "JetBrains");
      var rPackage =
        inputPackages.FirstOrDefault(
          x => string.Equals(x.PackageMetadata.Id, packageId, StringComparison.InvariantCultureIgnoreCase));
      if (rPackage == null)
        throw new ApplicationException("ConsoleTools package not found");

      return rPackage.PackageMetadata;
    }

    private static DotCoverConsolePackage CreateZip(RelativePath name, SimpleFileItem[] files,
      BuildChainFlavor buildChainFlavor,
      ProductsToDeploy productsToDeploy,
      DeployedFilesNamingScheme naming,
      out PushToMelbeTraCdnArtifact[] pushToMelbeTraCdnArtifact)
    {
      // Stays empty unless the condition below holds, so snapshot builds never push the zip to the
      // CDN.
      pushToMelbeTraCdnArtifact = EmptyArray<PushToMelbeTraCdnArtifact>.Instance;

      using (var zip = new Ionic.Zip.ZipFile())
      {
        zip.ParallelDeflateThreshold = -1;

        foreach (var sourceFile in files)
          zip.AddEntry(sourceFile.RelativePath.FullPath, sourceFile.FileContent.Rewind());

        // The archive is saved into memory and handed on as a file item under the computed archive
        // name, without touching disk.
        var zipContentsStream = new Util.dataStructures.ChunkedMemoryStream();
        zip.Save(zipContentsStream);
        var result = new SimpleFileItem(name, zipContentsStream);
        var result2 = new DotCoverConsolePackage(result);

        if (productsToDeploy.HasMelbeTraUltimate() && !buildChainFlavor.Snapshot())
          pushToMelbeTraCdnArtifact = new[]
          {
            PushToMelbeTraCdnArtifact.CreatePermanentFile(naming, result, null)
          };

        return result2;
      }
    }

    /// <summary>
    /// Builds the NuGet package in memory from the same file set, mapping each file to a lib or
    /// tools folder. The package's authors also serve as its owners. Gallery and listed-id push
    /// artifacts are produced only for the unchecked-artifacts flavor when the products include
    /// MelbeTra Ultimate.
    /// </summary>
    private static DotCoverConsolePackage CreateNuget(SimpleFileItem[] files, BuildChainFlavor buildChainFlavor, ProductsToDeploy productsToDeploy, PackageMetadata packageMetadata, SemanticVersion packageVersion, out PushToNugetGalleryArtifact[] pushToNugetGalleryArtifacts, out PushToListedPackageIdArtifact[] pushToListedPackageIdArtifact)
    {
      pushToNugetGalleryArtifacts = EmptyArray<PushToNugetGalleryArtifact>.Instance;
      pushToListedPackageIdArtifact = EmptyArray<PushToListedPackageIdArtifact>.Instance;
      var builder = new PackageBuilder
      {
        Id = ConsoleToolsPackageId,
        Version = packageVersion,
        DevelopmentDependency = true,
        MinClientVersion = NuGet.Constants.NuGetVersion.Clone(2),
        Title = string.Format("{0} {1} Command Line Tools {2}", "Examplesoft", "dotCover", GlobalDefines.FullMarketingVersionString),
        Description = ".NET unit test runner and code coverage tool.",
        ProjectUrl = new Uri("http://www.examplesoft.example/dotcover/", UriKind.Absolute),
        IconUrl = new Uri("https://cdn.rawgit.com/examplesoft/Chocolatey/948ada6a54e2e7143ab3e9efa56e975dc7b5d31a/dotCover/logo.png", UriKind.Absolute),
        LicenseUrl = new Uri("https://www.examplesoft.example/dotcover/download/dotcover_clt_license.html", UriKind.Absolute),
        RequireLicenseAcceptance = false,
        Copyright = packageMetadata.Copyright
      };
      
      builder.Authors.AddRangeFluent(packageMetadata.Authors);
      builder.Owners.AddRangeFluent(packageMetadata.Authors);

      // Each file's relative path is rewritten through GetTargetPath before it is packed.
      builder.Files.AddRangeFluent(files.Select(x => (IPackageFile) new SimpleFileItemPackageFile(x.AsAnotherPath(GetTargetPath))));
      var simpleFileItem = new NugetPackageFileItem(builder).File;
      if (buildChainFlavor.UnCheckedArtifactsGroup() && productsToDeploy.HasMelbeTraUltimate())
      {
        pushToNugetGalleryArtifacts =
          new[]
          {
            new PushToNugetGalleryArtifact(simpleFileItem)
          };

        pushToListedPackageIdArtifact =
          new[]
          {
            new PushToListedPackageIdArtifact(ConsoleToolsPackageId)
          };
      }

      return new DotCoverConsolePackage(simpleFileItem);
    }
    /// <summary>
    /// Sends "dotnet-dotcover.exe" to lib/netcoreapp2.0/dotnet-dotcover.exe and every other file,
    /// such as "dotCover.exe", under the tools folder. The test is a path-suffix match, so a file
    /// of that name inside a subfolder also goes under lib.
    /// </summary>
    private static RelativePath GetTargetPath(RelativePath path)
    {
      if (path.EndsWith((RelativePath)"dotnet-dotcover.exe"))
        return NugetApplicationPackageConvention.Const.Folder.Lib / "netcoreapp2.0" / path;
      return NugetApplicationPackageConvention.Const.Folder.NugetTools / path;
    }

    /// <summary>
    /// The resource is copied into a memory stream before the using block disposes it, so the
    /// returned item stays readable.
    /// </summary>
    private static SimpleFileItem GetTeamCityPluginXml()
    {
      using (var xmlStream = TeamCityPluginXml.GetXmlStream())
        return new SimpleFileItem(RelativePath.Parse(TeamCityPluginXml.XmlFileName), new Util.dataStructures.ChunkedMemoryStream(xmlStream));
    }
  }
}
