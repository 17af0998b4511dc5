// Stand-in for the platform's descriptor that finds a file or folder of a project.

namespace JetBrains.ProjectModel.Search
{
  public interface IProjectFileOrFolderSearchDescriptor : IProjectItemSearchDescriptor
  {
  }
}
