// Stand-in for the platform's finding of a solution's project by its name or by its file's path, and the kind of the
// solution: the stand-ins make no temporary solutions, and a solution without a solution file (a folder) is virtual.
using System.Linq;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public static class SolutionProjectsByNameEx
  {
    extension(ISolution solution)
    {
      /// <summary>Null when no project has the name.</summary>
      public IProject GetProjectByName(string name) => solution.GetAllProjects().FirstOrDefault(project => project.Name == name);

      public bool IsTemporary => false;

      public bool IsVirtualSolution() => solution.SolutionFilePath.IsEmpty;
    }

    /// <summary>The solution's project whose file is at the path; null for none.</summary>
    public static IProject TryGetProjectByFullPath(this FileSystemPath path, ISolution solution) =>
      solution.GetAllProjects().FirstOrDefault(project => Equals(project.ProjectFileLocation, path));

    /// <summary>The solution's project whose file is at the path; null for none.</summary>
    public static IProject TryGetProjectByFullPath(this VirtualFileSystemPath path, ISolution solution) =>
      FileSystemPath.Parse(path.FullPath).TryGetProjectByFullPath(solution);
  }
}
