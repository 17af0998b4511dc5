// Stand-in for the platform's descriptor of a project's reference to another project.

namespace JetBrains.ProjectModel
{
  public interface IProjectToProjectReferenceDescriptor : IProjectToModuleReferenceDescriptor
  {
  }
}
