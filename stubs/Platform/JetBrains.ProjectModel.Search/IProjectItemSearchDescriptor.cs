// Stand-in for the platform's descriptor that finds an item of a project.

namespace JetBrains.ProjectModel.Search
{
  public interface IProjectItemSearchDescriptor : IProjectModelElementSearchDescriptor
  {
  }
}
