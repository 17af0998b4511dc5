// Stand-in for the platform's descriptor that finds a reference of a project to a module: the project and the module's
// name.

namespace JetBrains.ProjectModel.Search
{
  public interface IProjectToModuleReferenceSearchDescriptor : IProjectModelElementSearchDescriptor
  {
    /// <summary>The project that holds the reference.</summary>
    IProjectSearchDescriptor OwnerProject { get; }

    /// <summary>The name of the module referred to.</summary>
    string Reference { get; }
  }
}
