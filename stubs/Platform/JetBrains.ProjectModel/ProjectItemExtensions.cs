// Stand-in for the platform's helpers over the items of a project's tree: the folders above an item, the copies of a
// file that other projects share, the item's solution.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.ProjectModel
{
  public static class ProjectItemExtensions
  {
    /// <summary>The solution of the item's project: the one in the project's components.</summary>
    public static ISolution GetSolution(this IProjectItem item) => item.GetProject()?.GetComponent<ISolution>();

    /// <summary>The folders that hold the item, the nearest first.</summary>
    public static IList<IProjectFolder> GetParentFolders(this IProjectItem item)
    {
      var folders = new List<IProjectFolder>();
      for (var folder = item.ParentFolder; folder != null; folder = folder.ParentFolder)
        folders.Add(folder);
      return folders;
    }

    /// <summary>The file and the files of the same place in the folders of the other projects given.</summary>
    public static IList<IProjectFile> GetSharedProjectFiles(this IProjectFile file, params IProjectFolder[] projectFolders)
    {
      var shared = new List<IProjectFile> {file};
      foreach (var folder in projectFolders)
        Collect(folder, file, shared);
      return shared;
    }

    private static void Collect(IProjectFolder folder, IProjectFile file, List<IProjectFile> shared)
    {
      foreach (var item in folder.GetSubItems())
        if (item is IProjectFolder subFolder)
          Collect(subFolder, file, shared);
        else if (item is IProjectFile other && !ReferenceEquals(other, file) && other.Location.Equals(file.Location))
          shared.Add(other);
    }
  }
}
