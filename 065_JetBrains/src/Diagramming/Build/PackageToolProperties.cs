/*
 * Generates per-project MSBuild properties that point at folders inside two restored NuGet
 * packages. CollectToolPathProperties first checks that the diagramming subplatform is present. It
 * then resolves the tools package and its tools folder, then the library package and its lib
 * folder, and returns an empty list at the first miss. ResolvePackagePath does the lookup for each
 * package, and each failure is logged as an error rather than thrown. When both folders exist,
 * every project of the subplatform receives the same two paths.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.PreCompile.GeneratedMsbuild;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Build;
using JetBrains.Util;

namespace Diagramming.Build
{
  [Obfuscation(Exclude = false, ApplyToMembers = true)]
  public static class PackageToolProperties
  {
    public static readonly string ToolsPackageId = "JetBrains.Obfuscar";
    public static readonly string LibPackageId = "ZaldaNia.BelsaLix.JetBrains.PartiallyObfuscated.DevOnly";


    [CanBeNull]
    public static FileSystemPath ResolvePackagePath(string packageId, SubplatformName subplatformName, ILogger logger, AllAssembliesOnSources allAssembliesOnSources, LocalRestoredPackageReferenceArtifact[] layers)
    {
      // Takes the first restored layer whose manifest id equals packageId and that at least one
      // reference from subplatformName pulls in, so a package restored only for other subplatforms
      // does not match.
      var jetbrainsObfuscatar = layers.FirstOrDefault(it => it.RetrievedPackageManifest.GetPackageIdentity().Id == packageId && it.PackageReferences.Any(it2 => it2.ReferencingSubplatformName == subplatformName));
      if (jetbrainsObfuscatar == null)
      {
        logger.Error(packageId + " package is not found in " + subplatformName + " subplatform nuget references");
        return null;
      }

      // The layer's restored location is joined onto the product home directory, and that combined
      // directory must exist before it is returned.
      var packagePath = allAssembliesOnSources.ProductHomeDir / jetbrainsObfuscatar.RestoredLocation;
      if (!packagePath.ExistsDirectory)
      {
        logger.Error("Directory is not found in restored package " + packageId + ": " + packagePath);
        return null;
      }

      return packagePath;
    }

    [BuildStep]
    public static IList<GeneratedMsbuildProperty> CollectToolPathProperties(AllAssembliesOnSources allAssembliesOnSources, LocalRestoredPackageReferenceArtifact[] layers, ILogger logger)
    {
      // This returns without logging, so builds that lack the subplatform see no errors, while the
      // missing-package cases below do log errors.
      if (!allAssembliesOnSources.Has(DiagrammingSubplatform.DiagrammingSubplatformName))
        return EmptyList<GeneratedMsbuildProperty>.Instance;

      var obfuscatarTools = ResolvePackagePath(ToolsPackageId, DiagrammingSubplatform.DiagrammingSubplatformName, logger, allAssembliesOnSources, layers);
      if (obfuscatarTools == null)
        return EmptyList<GeneratedMsbuildProperty>.Instance;
      var toolPath = obfuscatarTools / "tools";
      if (!toolPath.ExistsDirectory)
      {
        logger.Error("Path not found in restored package " + ToolsPackageId + ": " + toolPath);
        return EmptyList<GeneratedMsbuildProperty>.Instance;
      }

      var belsaLix = ResolvePackagePath(LibPackageId, DiagrammingSubplatform.DiagrammingSubplatformName, logger, allAssembliesOnSources, layers);
      if (belsaLix == null)
        return EmptyList<GeneratedMsbuildProperty>.Instance;
      var libPath = belsaLix / "lib";
      if (!libPath.ExistsDirectory)
      {
        logger.Error("Path not found in restored package " + LibPackageId + ": " + libPath);
        return EmptyList<GeneratedMsbuildProperty>.Instance;
      }

      // Each matching project gets two properties, so three such projects give six entries, all
      // sharing the same two full paths.
      return allAssembliesOnSources.SelectManyProjects()
          .Where(it => it.SubplatformName == DiagrammingSubplatform.DiagrammingSubplatformName)
          .SelectMany(it => new List<GeneratedMsbuildProperty>
          {
            new("ObfuscarToolsDir", toolPath.FullPath, it),
            new("jalsaTroLibDir", libPath.FullPath, it),
          })
          .ToList();
    }
  }
}
