// Stand-in for the platform's descriptor that finds a folder of a project, or the project as the folder at the top
// of its tree: the project and the folder's place.
using JetBrains.Util;

namespace JetBrains.ProjectModel.Search
{
  public sealed class ProjectFolderSearchDescriptor : IProjectFolderSearchDescriptor
  {
    public ProjectFolderSearchDescriptor(IProjectSearchDescriptor ownerProject, VirtualFileSystemPath location)
    {
      OwnerProject = ownerProject;
      Location = location;
    }

    public IProjectSearchDescriptor OwnerProject { get; }
    public VirtualFileSystemPath Location { get; }

    public override bool Equals(object obj) => obj is ProjectFolderSearchDescriptor other && Equals(OwnerProject, other.OwnerProject) && Equals(Location, other.Location);
    public override int GetHashCode() => Location.GetHashCode();
    public override string ToString() => "Folder " + Location + " of " + OwnerProject;
  }
}
