// Stand-in for the platform's reference of a project to another project.

namespace JetBrains.ProjectModel
{
  public interface IProjectToProjectReference : IProjectToModuleReference
  {
  }
}
