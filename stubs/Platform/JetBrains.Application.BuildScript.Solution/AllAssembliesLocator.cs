// Stand-in for the platform's locator of the product's assemblies. On sources, the product home is the folder that
// holds the marker file (or the folder the environment variable names); each folder under it that holds a subplatform
// file is a subplatform, and the projects (*.csproj) below it, outside nested subplatforms, are its assemblies. On
// installed binaries, each package metadata file (*.JetMetadata) of the folder is a subplatform named after the
// package, and the assemblies it lists are its assemblies.
using System;
using System.IO;
using System.Linq;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Environment;
using JetBrains.Build.Serialization;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Storage.StructuredStorage;

namespace JetBrains.Application.BuildScript.Solution
{
  public static class AllAssembliesLocator
  {
    public const string ProductHomeDirEnvironmentVariableName = "JET_PRODUCT_HOME_DIR";

    /// <summary>The file that marks the product home on sources.</summary>
    public static readonly RelativePath ProductHomeDirMarkerFile = RelativePath.Parse("Product.Root");

    /// <summary>The file that marks a subplatform's folder on sources.</summary>
    public static readonly RelativePath SubplatformFile = RelativePath.Parse("Subplatform.xml");

    /// <summary>The folder the environment variable names, else the nearest folder at or above the given one that
    /// holds the marker file; Empty when there is none.</summary>
    public static FileSystemPath TryGetProductHomeDirOnSources(FileSystemPath startDir)
    {
      var fromEnvironment = FileSystemPath.TryParse(System.Environment.GetEnvironmentVariable(ProductHomeDirEnvironmentVariableName));
      if (!fromEnvironment.IsEmpty)
        return fromEnvironment;
      return startDir.IsNullOrEmpty() ? FileSystemPath.Empty : startDir.TryGetDirectoryNameOfFileAbove(ProductHomeDirMarkerFile);
    }

    /// <summary>The product home for a file or folder inside it; fails when there is none.</summary>
    public static FileSystemPath GetProductHomeDirOnSources(FileSystemPath pathInside)
    {
      var home = TryGetProductHomeDirOnSources(pathInside.ExistsFile ? pathInside.Directory : pathInside);
      if (home.IsEmpty)
        throw new InvalidOperationException($"No product home above {pathInside.QuoteIfNeeded()}: no {ProductHomeDirMarkerFile} file, and the environment variable {ProductHomeDirEnvironmentVariableName} is not set.");
      return home;
    }

    public static AllAssembliesOnSources GetAllAssembliesOnSources(FileSystemPath productHome)
    {
      var subplatforms = Directory.EnumerateFiles(productHome.FullPath, SubplatformFile.Name, SearchOption.AllDirectories)
        .Select(file => Path.GetDirectoryName(file)).OrderBy(dir => dir.Length).ToList();
      return new AllAssembliesOnSources(subplatforms.Select(dir =>
      {
        var relative = dir.Length == productHome.FullPath.Length ? "" : dir.Substring(productHome.FullPath.Length).TrimStart(Path.DirectorySeparatorChar);
        var nested = subplatforms.Where(other => other.Length > dir.Length && other.StartsWith(dir + Path.DirectorySeparatorChar)).ToList();
        var assemblies = Directory.EnumerateFiles(dir, "*.csproj", SearchOption.AllDirectories)
          .Where(project => !nested.Any(other => project.StartsWith(other + Path.DirectorySeparatorChar)))
          .Select(Path.GetFileNameWithoutExtension);
        return new Subplatform(new SubplatformName(RelativePath.Parse(relative)), assemblies);
      }).ToList());
    }

    public static AllAssembliesOnPackages GetAllAssembliesOnLocallyInstalledBinariesFlat(ProductBinariesDirArtifact binaries)
    {
      var discovery = DeployedPackagesDiscovery.CreateFromFolder(binaries.Directory, DeployedPackagesDiscovery.DiscoveryFlags.All);
      return new AllAssembliesOnPackages(discovery.Folders.SelectMany(folder => folder.PreExpandedJetMetadataFiles.Select(file =>
      {
        ApplicationPackageArtifact artifact = null;
        using (var stream = File.OpenRead(folder.Location.Combine(file.Path).FullPath))
          StructuredStorages.OpenStream(stream, sstg => artifact = new SerializedValuesResolver(Lifetime.Eternal, null, sstg, null).Resolve<ApplicationPackageArtifact>());
        var name = Path.GetFileNameWithoutExtension(file.Path.ToString());
        return new Subplatform(new SubplatformName(RelativePath.Parse(name)), artifact.Files.Select(f => f.AssemblyName).Where(a => !string.IsNullOrEmpty(a)));
      })).ToList());
    }
  }
}
