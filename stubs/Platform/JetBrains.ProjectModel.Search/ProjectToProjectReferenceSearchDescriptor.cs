// Stand-in for the platform's descriptor that finds a reference of a project to another project.
namespace JetBrains.ProjectModel.Search
{
  public sealed class ProjectToProjectReferenceSearchDescriptor : ProjectToModuleReferenceSearchDescriptor, IProjectToProjectReferenceSearchDescriptor
  {
    public ProjectToProjectReferenceSearchDescriptor(IProjectSearchDescriptor ownerProject, string reference) : base(ownerProject, reference)
    {
    }
  }
}
