// Stand-in for the project model's manager of how assemblies' references to assemblies resolve: the resolver that a
// metadata loader of an assembly file is given (that of the file's folder).
using JetBrains.Metadata.Access;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Assemblies.AssemblyToAssemblyResolvers
{
  [SolutionComponent]
  public class AssemblyToAssemblyReferencesResolveManager
  {
    public IMetadataAssemblyResolver CreateMetadataAssemblyResolver(FileSystemPath assemblyLocation) => new FolderResolver(assemblyLocation.Directory);

    private sealed class FolderResolver : IMetadataAssemblyResolver
    {
      public FolderResolver(FileSystemPath folder) => Folder = folder;

      public FileSystemPath Folder { get; }
    }
  }
}
