// Stand-in for the platform's descriptor of a project's folder of references.

namespace JetBrains.ProjectModel.Search
{
  public interface IReferencesFolderDescriptor
  {
    IProjectSearchDescriptor OwnerProject { get; }

    /// <summary>The kind of the folder (its references, dependencies, analyzers).</summary>
    string Kind { get; }
  }
}
