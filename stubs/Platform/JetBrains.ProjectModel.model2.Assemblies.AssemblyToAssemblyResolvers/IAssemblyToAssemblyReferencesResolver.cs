// Stand-in for the project model's resolver of an assembly's reference to another assembly: the files it may be.
using System.Collections.Generic;
using JetBrains.Metadata.Utils;
using JetBrains.Util;

namespace JetBrains.ProjectModel.model2.Assemblies.AssemblyToAssemblyResolvers
{
  public interface IAssemblyToAssemblyReferencesResolver
  {
    IEnumerable<FileSystemPath> ResolveReference(ICollection<FileSystemPath> sourceAssemblyFile, AssemblyNameInfo referenceName);
  }
}
