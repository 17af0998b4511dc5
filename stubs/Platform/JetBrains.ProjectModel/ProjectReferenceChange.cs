// Stand-in for the platform's change of a project's reference to a module: the reference added or removed.
namespace JetBrains.ProjectModel
{
  public class ProjectReferenceChange : ProjectModelChange
  {
    public ProjectReferenceChange(IProjectToModuleReference reference, ProjectModelChangeType type)
      : base(reference, type == ProjectModelChangeType.REMOVED)
    {
      ProjectToModuleReference = reference;
      IsAdded = type == ProjectModelChangeType.ADDED;
    }

    public IProjectToModuleReference ProjectToModuleReference { get; }
  }
}
