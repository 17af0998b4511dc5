// Stand-in for the platform's id of a project's item that outlives the item: the text of its place; a project without a
// place (a solution folder) is known by its GUID, a project's reference by its project's id and its name.
namespace JetBrains.ProjectModel
{
  public static class ProjectItemPersistentIdEx
  {
    public static object GetPersistentID(this IProjectItem projectItem) => projectItem.Location.FullPath;

    public static string GetPersistentID(this IProjectFolder projectFolder) =>
      projectFolder is IProject project && project.Location.IsEmpty ? project.Guid.ToString() : projectFolder.Location.FullPath;

    public static string GetPersistentID(this IProjectElement element) =>
      element is IProjectToModuleReference reference ? reference.OwnerModule.GetPersistentID() + "->" + reference.Name
      : element is IProjectFolder folder ? folder.GetPersistentID()
      : (string) ((IProjectItem) element).GetPersistentID();
  }
}
