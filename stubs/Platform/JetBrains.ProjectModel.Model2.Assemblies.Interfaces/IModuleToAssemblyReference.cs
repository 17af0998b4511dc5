// Stand-in for the project model's reference of a module to an assembly, by the assembly's name.
using JetBrains.ProjectModel.Model2.References;

namespace JetBrains.ProjectModel.Model2.Assemblies.Interfaces
{
  public interface IModuleToAssemblyReference
  {
    AssemblyReferenceTarget ReferenceTarget { get; }
  }
}
