// Stand-in for the platform's assembly as a module of the solution: its name, its place, its files and its target
// framework.
using System.Collections.Generic;
using JetBrains.Metadata.Utils;

namespace JetBrains.ProjectModel.Model2.Assemblies.Interfaces
{
  public interface IAssembly : IModule
  {
    AssemblyNameInfo AssemblyName { get; }

    /// <summary>Null for an assembly of no known place.</summary>
    AssemblyLocation Location { get; }

    IList<IAssemblyFile> GetFiles();

    /// <summary>Null where it is not known.</summary>
    JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId TargetFrameworkId { get; }
  }
}
