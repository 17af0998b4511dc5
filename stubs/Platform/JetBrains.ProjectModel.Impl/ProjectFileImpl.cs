// Stand-in for the platform's file of a project in the project model: where it is.
using JetBrains.Util;

namespace JetBrains.ProjectModel.Impl
{
  public class ProjectFileImpl : IProjectFile
  {
    public ProjectFileImpl(FileSystemPath location)
    {
      Location = location;
    }

    public FileSystemPath Location { get; }
  }
}
