// Stand-in for the platform's reference of a project to an assembly.
namespace JetBrains.ProjectModel
{
  public interface IProjectToAssemblyReference : IProjectToModuleReference
  {
  }
}
