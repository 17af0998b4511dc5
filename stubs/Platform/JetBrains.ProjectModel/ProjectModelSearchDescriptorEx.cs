// Stand-in for the platform's descriptors of the project model's elements, which find them again in either process.
using JetBrains.ProjectModel.Search;

namespace JetBrains.ProjectModel
{
  public static class ProjectModelSearchDescriptorEx
  {
    public static IProjectSearchDescriptor ToProjectSearchDescriptor(this IProject project) => new ProjectSearchDescriptor(project.Guid);

    public static IProjectSearchDescriptor ToProjectSearchDescriptor(this Update.IProjectDescriptor descriptor) => new ProjectSearchDescriptor(descriptor.ProjectGuid);

    public static IProjectSearchDescriptor ToProjectSearchDescriptor(this ProjectsHost.IProjectMark mark) => new ProjectSearchDescriptor(mark.Guid);

    public static IProjectFileSearchDescriptor ToProjectFileSearchDescriptor(this IProjectFile file) =>
      new ProjectFileSearchDescriptor(file.GetProject().ToProjectSearchDescriptor(), file.Location);

    public static IProjectFolderSearchDescriptor ToProjectFolderSearchDescriptor(this IProjectFolder folder) =>
      new ProjectFolderSearchDescriptor(folder.GetProject().ToProjectSearchDescriptor(), folder.Location);

    public static IProjectFileOrFolderSearchDescriptor ToFileOrFolderSearchDescriptor(this IProjectItem item) =>
      item is IProjectFile file ? file.ToProjectFileSearchDescriptor() : ((IProjectFolder) item).ToProjectFolderSearchDescriptor();

    /// <summary>A project's own descriptor for a project, else the item's.</summary>
    public static IProjectModelElementSearchDescriptor ToProjectModelElementSearchDescriptor(this IProjectItem item) =>
      item is IProject project ? project.ToProjectSearchDescriptor() : item.ToFileOrFolderSearchDescriptor();

    /// <summary>As above for a project's item; null for another element (the solution, a reference).</summary>
    public static IProjectModelElementSearchDescriptor ToProjectModelElementSearchDescriptor(this IProjectModelElement element) =>
      (element as IProjectItem)?.ToProjectModelElementSearchDescriptor();
  }
}
