// Stand-in for the platform's file of a project in the project model: where it is.
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public interface IProjectFile
  {
    FileSystemPath Location { get; }
  }
}
