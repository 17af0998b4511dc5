// Stand-in for the platform's descriptor that finds a file of a project: the project and the file's place.
using JetBrains.Util;

namespace JetBrains.ProjectModel.Search
{
  public sealed class ProjectFileSearchDescriptor : IProjectFileSearchDescriptor
  {
    public ProjectFileSearchDescriptor(IProjectSearchDescriptor ownerProject, VirtualFileSystemPath location)
    {
      OwnerProject = ownerProject;
      Location = location;
    }

    public IProjectSearchDescriptor OwnerProject { get; }
    public VirtualFileSystemPath Location { get; }

    public override bool Equals(object obj) => obj is ProjectFileSearchDescriptor other && Equals(OwnerProject, other.OwnerProject) && Equals(Location, other.Location);
    public override int GetHashCode() => Location.GetHashCode();
    public override string ToString() => "File " + Location + " of " + OwnerProject;
  }
}
