// Stand-in for the platform's locator of the backend's project model: the project by its GUID among the solution's
// projects, then the file or folder of the place in its tree.
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel.Impl;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Search
{
  [SolutionInstanceComponent]
  public class BackendProjectModelLocator : IBackendProjectModelLocator
  {
    private readonly ISolution mySolution;

    public BackendProjectModelLocator(ISolution solution)
    {
      mySolution = solution;
    }

    public IProject TryFindProject(IProjectSearchDescriptor descriptor) =>
      (mySolution as SolutionElement)?.Projects.FirstOrDefault(project => project.Guid == descriptor.ProjectGuid);

    public IProjectItem TryFindProjectItem(IProjectFileOrFolderSearchDescriptor descriptor)
    {
      var owner = (descriptor as ProjectFileSearchDescriptor)?.OwnerProject ?? (descriptor as ProjectFolderSearchDescriptor)?.OwnerProject;
      var project = owner == null ? null : TryFindProject(owner);
      var location = (descriptor as ProjectFileSearchDescriptor)?.Location ?? (descriptor as ProjectFolderSearchDescriptor)?.Location;
      if (project == null || location == null)
        return null;
      if (descriptor is ProjectFolderSearchDescriptor && Equals(location, (VirtualFileSystemPath) project.Location))
        return project;
      return Find(project, location, descriptor is ProjectFileSearchDescriptor);
    }

    public IProjectFile TryFindProjectFile(IProjectFileSearchDescriptor descriptor) => TryFindProjectItem(descriptor) as IProjectFile;

    /// <summary>Unloaded projects stay in the stand-ins' model, so the preferences change nothing.</summary>
    public IProject TryFindProject(IProjectSearchDescriptor descriptor, ProjectSearchPreferences preferences) => TryFindProject(descriptor);

    public IList<IProjectItem> TryFindProjectItems(IProjectFileOrFolderSearchDescriptor descriptor) =>
      TryFindProjectItem(descriptor) is IProjectItem item ? new[] {item} : new IProjectItem[0];

    public IList<IProjectFile> TryFindProjectFiles(IProjectFileSearchDescriptor descriptor) =>
      TryFindProjectFile(descriptor) is IProjectFile file ? new[] {file} : new IProjectFile[0];

    public IList<IProjectModelElement> TryFindProjectModelElements(IProjectModelElementSearchDescriptor descriptor) =>
      descriptor is IProjectSearchDescriptor project
        ? (TryFindProject(project) is IProject found ? new IProjectModelElement[] {found} : new IProjectModelElement[0])
        : descriptor is IProjectFileOrFolderSearchDescriptor item ? TryFindProjectItems(item).Cast<IProjectModelElement>().ToList() : new IProjectModelElement[0];

    private static IProjectItem Find(IProjectFolder folder, VirtualFileSystemPath location, bool file)
    {
      foreach (var item in folder.GetSubItems())
      {
        if (item is IProjectFile == file && Equals((VirtualFileSystemPath) item.Location, location))
          return item;
        if (item is IProjectFolder subFolder && Find(subFolder, location, file) is IProjectItem found)
          return found;
      }
      return null;
    }
  }
}
