// Stand-in for the platform's descriptor that finds a reference of a project to another project.

namespace JetBrains.ProjectModel.Search
{
  public interface IProjectToProjectReferenceSearchDescriptor : IProjectToModuleReferenceSearchDescriptor
  {
  }
}
