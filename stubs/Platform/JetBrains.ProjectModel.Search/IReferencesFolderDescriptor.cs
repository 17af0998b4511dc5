// Stand-in for the platform's descriptor of a project's folder of references.

namespace JetBrains.ProjectModel.Search
{
  public interface IReferencesFolderDescriptor
  {
  }
}
