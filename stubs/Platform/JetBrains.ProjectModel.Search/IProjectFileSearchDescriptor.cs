// Stand-in for the platform's descriptor that finds a file of a project.

namespace JetBrains.ProjectModel.Search
{
  public interface IProjectFileSearchDescriptor : IProjectFileOrFolderSearchDescriptor
  {
  }
}
