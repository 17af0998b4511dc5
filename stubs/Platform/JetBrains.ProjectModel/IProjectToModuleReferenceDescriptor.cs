// Stand-in for the platform's descriptor of a project's reference to a module.

namespace JetBrains.ProjectModel
{
  public interface IProjectToModuleReferenceDescriptor
  {
  }
}
