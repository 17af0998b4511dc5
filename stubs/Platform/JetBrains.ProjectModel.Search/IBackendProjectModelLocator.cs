// Stand-in for the platform's locator of the backend's project model: the item that a descriptor from the other
// process names.
using System.Collections.Generic;

namespace JetBrains.ProjectModel.Search
{
  public interface IBackendProjectModelLocator
  {
    /// <summary>Null when the model has no such item.</summary>
    IProjectItem TryFindProjectItem(IProjectFileOrFolderSearchDescriptor descriptor);

    /// <summary>Null when the model has no such file.</summary>
    IProjectFile TryFindProjectFile(IProjectFileSearchDescriptor descriptor);

    /// <summary>Null when the model has no such project.</summary>
    IProject TryFindProject(IProjectSearchDescriptor descriptor);

    /// <summary>Null when the model has no such project; the preferences say where else to look.</summary>
    IProject TryFindProject(IProjectSearchDescriptor descriptor, ProjectSearchPreferences preferences);

    /// <summary>The items that the descriptor names; none when the model has no such item.</summary>
    IList<IProjectItem> TryFindProjectItems(IProjectFileOrFolderSearchDescriptor descriptor);

    /// <summary>The files that the descriptor names; none when the model has no such file.</summary>
    IList<IProjectFile> TryFindProjectFiles(IProjectFileSearchDescriptor descriptor);

    /// <summary>The elements that the descriptor names (a project, a file or a folder); none when the model has none.</summary>
    IList<IProjectModelElement> TryFindProjectModelElements(IProjectModelElementSearchDescriptor descriptor);
  }
}
