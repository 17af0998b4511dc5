// Stand-in for the platform's descriptor that finds an element of the project model in either process.

namespace JetBrains.ProjectModel.Search
{
  public interface IProjectModelElementSearchDescriptor
  {
  }
}
