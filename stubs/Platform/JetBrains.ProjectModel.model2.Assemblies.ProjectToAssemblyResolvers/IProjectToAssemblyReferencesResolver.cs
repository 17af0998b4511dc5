// Stand-in for the project model's resolver of a project's reference to an assembly in a target framework: the files it
// may be.
using System.Collections.Generic;
using JetBrains.ProjectModel.Model2.References;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.ProjectModel.model2.Assemblies.ProjectToAssemblyResolvers
{
  public interface IProjectToAssemblyReferencesResolver
  {
    IEnumerable<FileSystemPath> ResolveReference(AssemblyReferenceTarget referenceTarget, IProject referenceSource, TargetFrameworkId targetFrameworkId);
  }
}
