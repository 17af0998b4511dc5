// Stand-in for the platform's descriptor that finds a folder of a project.

namespace JetBrains.ProjectModel.Search
{
  public interface IProjectFolderSearchDescriptor : IProjectFileOrFolderSearchDescriptor
  {
  }
}
