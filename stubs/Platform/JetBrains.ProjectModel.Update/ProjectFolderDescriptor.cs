// Stand-in for the platform's description of a folder of a project.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public class ProjectFolderDescriptor : IProjectFolderDescriptor
  {
    public ProjectFolderDescriptor(string name, FileSystemPath location, IEnumerable<IProjectItemDescriptor> items)
    {
      Name = name;
      Location = location;
      Items = new List<IProjectItemDescriptor>(items);
    }

    /// <summary>The folder named as on disk.</summary>
    public ProjectFolderDescriptor(FileSystemPath location) : this(location.Name, location, new IProjectItemDescriptor[0])
    {
    }

    public string Name { get; }

    public FileSystemPath Location { get; }

    public IList<IProjectItemDescriptor> Items { get; }
  }
}
