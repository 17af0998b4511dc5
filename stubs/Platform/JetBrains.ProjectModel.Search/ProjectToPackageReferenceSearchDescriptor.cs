// Stand-in for the platform's descriptor that finds a reference of a project to a NuGet package: the project and the
// package's id.
namespace JetBrains.ProjectModel.Search
{
  public sealed class ProjectToPackageReferenceSearchDescriptor : IProjectToPackageReferenceSearchDescriptor
  {
    public ProjectToPackageReferenceSearchDescriptor(IProjectSearchDescriptor ownerProject, NugetId nugetId)
    {
      OwnerProject = ownerProject;
      NugetId = nugetId;
    }

    public IProjectSearchDescriptor OwnerProject { get; }

    public NugetId NugetId { get; }

    public override string ToString() => "Package " + NugetId.ID + " of " + OwnerProject;
  }
}
