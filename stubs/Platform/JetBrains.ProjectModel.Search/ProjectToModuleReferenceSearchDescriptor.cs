// Stand-in for the platform's descriptor that finds a reference of a project to a module: the project and the module's
// name.
namespace JetBrains.ProjectModel.Search
{
  public class ProjectToModuleReferenceSearchDescriptor : IProjectToModuleReferenceSearchDescriptor
  {
    public ProjectToModuleReferenceSearchDescriptor(IProjectSearchDescriptor ownerProject, string reference)
    {
      OwnerProject = ownerProject;
      Reference = reference;
    }

    public IProjectSearchDescriptor OwnerProject { get; }

    public string Reference { get; }

    public override bool Equals(object obj) =>
      obj != null && obj.GetType() == GetType() && obj is ProjectToModuleReferenceSearchDescriptor other && Equals(OwnerProject, other.OwnerProject) &&
      Reference == other.Reference;

    public override int GetHashCode() => Reference?.GetHashCode() ?? 0;

    public override string ToString() => "Reference " + Reference + " of " + OwnerProject;
  }
}
