// Stand-in for the platform's locator of the backend's project model: the item that a descriptor from the other
// process names.
namespace JetBrains.ProjectModel.Search
{
  public interface IBackendProjectModelLocator
  {
    /// <summary>Null when the model has no such item.</summary>
    IProjectItem TryFindProjectItem(IProjectFileOrFolderSearchDescriptor descriptor);

    /// <summary>Null when the model has no such file.</summary>
    IProjectFile TryFindProjectFile(IProjectFileSearchDescriptor descriptor);
  }
}
