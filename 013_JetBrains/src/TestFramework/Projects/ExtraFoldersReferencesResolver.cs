/*
 * Resolves assembly references, both from other assemblies and from projects, by searching a
 * shared static list of extra folders that tests fill in. Both ResolveReference overloads ignore
 * their source and framework arguments and pass only the referenced assembly name to
 * SearchExtraFolders. SearchExtraFolders asks the directory-resolution helper for a match in each
 * folder in turn.
 */
#nullable enable
using System.Collections.Generic;
using JetBrains.Application.Infra;
using JetBrains.Application.platforms;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.model2.Assemblies;
using JetBrains.ProjectModel.model2.Assemblies.AssemblyToAssemblyResolvers;
using JetBrains.ProjectModel.model2.Assemblies.ProjectToAssemblyResolvers;
using JetBrains.ProjectModel.Model2.References;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.TestFramework.Projects
{
  [AssemblyToAssemblyReferencesResolver(1.1), ProjectToAssemblyReferencesResolver(1.1)]
  public class ExtraFoldersReferencesResolver : IAssemblyToAssemblyReferencesResolver, IProjectToAssemblyReferencesResolver
  {
    /// <summary>
    /// Process-wide and mutable; ExtraAssemblyResolveFoldersCookie adds and removes entries around
    /// a test.
    /// </summary>
    public static readonly List<FileSystemPath> ExtraFolders = new List<FileSystemPath>();

    private readonly AssemblyInfoDatabase myAssemblyInfoCache;
    private readonly AssemblyNamesInterner myInterner;

    public ExtraFoldersReferencesResolver(AssemblyInfoDatabase assemblyInfoCache, AssemblyNamesInterner interner)
    {
      myAssemblyInfoCache = assemblyInfoCache;
      myInterner = interner;
    }

    public IEnumerable<FileSystemPath> ResolveReference(
      ICollection<FileSystemPath> sourceAssemblyFile, AssemblyNameInfo referenceName)
    {
      return SearchExtraFolders(referenceName);
    }

    private IEnumerable<FileSystemPath> SearchExtraFolders(AssemblyNameInfo referenceName)
    {
      // The result is built eagerly, so it reflects ExtraFolders at call time. Folders are tried
      // in list order, and each contributes at most one path. The list is empty when nothing
      // matches or no folders are registered.
      var result = new List<FileSystemPath>();

      foreach (var folder in ExtraFolders)
      {
        var resolved = AssemblyReferencesResolverUtil.ResolveInDirectory(
          referenceName, folder, myAssemblyInfoCache, myInterner, AssemblyNameExtensions.AllPossibleExtensionsForModules);

        if (resolved != null)
          result.Add(resolved);
      }

      return result;
    }

    public IEnumerable<FileSystemPath> ResolveReference(
      AssemblyReferenceTarget referenceTarget, IProject referenceSource,
      TargetFrameworkId targetFrameworkId)
    {
      return SearchExtraFolders(referenceTarget.AssemblyName);
    }
  }
}
