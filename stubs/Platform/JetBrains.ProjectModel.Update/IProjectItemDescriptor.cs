// Stand-in for the platform's description of a file or folder of a project, from which the project model updates it.
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public interface IProjectItemDescriptor
  {
    string Name { get; }

    FileSystemPath Location { get; }
  }
}
