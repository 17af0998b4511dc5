// Stand-in for the project model's search of an item of a folder's tree by its location.
using System.Linq;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public static class ProjectItemByLocationEx
  {
    /// <summary>The folder itself or the item under it at the location; null for none.</summary>
    public static IProjectItem FindProjectItemByLocation(this IProjectFolder folder, FileSystemPath location)
    {
      if (folder.Location.Equals(location))
        return folder;
      foreach (var item in folder.GetSubItems())
      {
        if (item.Location.Equals(location))
          return item;
        if (item is IProjectFolder subFolder && (location.FullPath + "/").StartsWith(subFolder.Location.FullPath + "/"))
          return subFolder.FindProjectItemByLocation(location);
      }
      return null;
    }
  }
}
