// Stand-in for the platform's reference of a project to a module.

namespace JetBrains.ProjectModel
{
  public interface IProjectToModuleReference
  {
  }
}
