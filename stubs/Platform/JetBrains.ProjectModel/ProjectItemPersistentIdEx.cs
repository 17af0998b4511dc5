// Stand-in for the platform's id of a project's item that outlives the item: the text of its place.
namespace JetBrains.ProjectModel
{
  public static class ProjectItemPersistentIdEx
  {
    public static object GetPersistentID(this IProjectItem projectItem) => projectItem.Location.FullPath;
  }
}
