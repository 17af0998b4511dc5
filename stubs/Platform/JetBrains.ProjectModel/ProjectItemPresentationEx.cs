// Stand-in for the platform's helpers of the presentation of project items: the path within the project (the folders
// below the project's, then the item), and the visit of an element that is an item.
namespace JetBrains.ProjectModel
{
  public static class ProjectItemPresentationEx
  {
    public static string GetPresentableProjectPath(this IProjectItem item)
    {
      var path = item.Name;
      for (var folder = item.ParentFolder; folder != null && folder.ParentFolder != null && !(folder is IProject); folder = folder.ParentFolder)
        path = folder.Name + "\\" + path;
      return path;
    }

    public static void Accept(this IProjectModelElement element, RecursiveProjectVisitor visitor) => (element as IProjectItem)?.Accept(visitor);
  }
}
