// Stand-in for the platform's descriptor that finds a reference of a project to a NuGet package: the project and the
// package's id.
namespace JetBrains.ProjectModel.Search
{
  public interface IProjectToPackageReferenceSearchDescriptor : IProjectModelElementSearchDescriptor
  {
    IProjectSearchDescriptor OwnerProject { get; }

    NugetId NugetId { get; }
  }
}
