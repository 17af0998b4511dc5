// Stand-in for the project model's references of an assembly to other assemblies, and what they resolved to: the
// stand-ins' model makes assemblies of files on demand and keeps no references between them, so an assembly has none.
using System.Collections.Generic;
using JetBrains.Metadata.Reader.API;

namespace JetBrains.ProjectModel.Model2.Assemblies.Interfaces
{
  public static class AssemblyReferencesEx
  {
    /// <summary>The context is for reading only.</summary>
    public static IList<IModuleToAssemblyReference> GetAssemblyReferences(this IAssembly assembly, IModuleReferenceResolveContext context) =>
      new IModuleToAssemblyReference[0];
  }
}
