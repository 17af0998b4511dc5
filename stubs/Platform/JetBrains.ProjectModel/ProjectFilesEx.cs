// Stand-in for the platform's files of a project (in its folders, at any depth) and its lookup of an element of the
// solution by its persistent id (the stand-ins' id of an item is its location's path; see ProjectItemPersistentIdEx for
// those of solution folders and references).
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.ProjectModel
{
  public static class ProjectFilesEx
  {
    public static IEnumerable<IProjectFile> GetAllProjectFiles(this IProjectFolder folder) =>
      folder.GetSubItems().SelectMany(item => item is IProjectFolder subFolder ? subFolder.GetAllProjectFiles() : item is IProjectFile file ? new[] {file} : Enumerable.Empty<IProjectFile>());

    /// <summary>The project, or the file, folder or reference of a project, whose id it is; null for none.</summary>
    public static IProjectElement FindElementByPersistentID(this ISolution solution, string id) =>
      solution.GetAllProjects().SelectMany(project => new IProjectItem[] {project}.Concat(AllItems(project)))
        .FirstOrDefault(item => item.Location.FullPath == id) ??
      solution.GetAllProjects().SelectMany(project => new IProjectElement[] {project}.Concat(project.GetAllModuleReferences()))
        .FirstOrDefault(element => element.GetPersistentID() == id);

    private static IEnumerable<IProjectItem> AllItems(IProjectFolder folder) =>
      folder.GetSubItems().SelectMany(item => new[] {item}.Concat(item is IProjectFolder subFolder ? AllItems(subFolder) : Enumerable.Empty<IProjectItem>()));
  }
}
