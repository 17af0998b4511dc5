// Stand-in for the project model's reference of an assembly to another assembly, by the other's name.
namespace JetBrains.ProjectModel.Model2.Assemblies.Interfaces
{
  public interface IAssemblyToAssemblyReference : IModuleToAssemblyReference
  {
  }
}
