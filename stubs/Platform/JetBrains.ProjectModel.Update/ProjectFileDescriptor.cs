// Stand-in for the platform's description of a file of a project, with its properties.
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public class ProjectFileDescriptor : IProjectItemDescriptor
  {
    public ProjectFileDescriptor(FileSystemPath location, IProjectFileProperties properties)
    {
      Location = location;
      Properties = properties;
    }

    public string Name => Location.Name;

    public FileSystemPath Location { get; }

    public IProjectFileProperties Properties { get; }
  }
}
