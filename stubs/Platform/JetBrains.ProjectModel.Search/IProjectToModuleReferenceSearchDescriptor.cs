// Stand-in for the platform's descriptor that finds a reference of a project to a module.

namespace JetBrains.ProjectModel.Search
{
  public interface IProjectToModuleReferenceSearchDescriptor : IProjectModelElementSearchDescriptor
  {
  }
}
