// Stand-in for the platform's solution file and projects of an open solution, by path: those of the stand-ins' project
// model.
using System.Linq;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public static class SolutionFilePathEx
  {
    extension(ISolution solution)
    {
      /// <summary>The solution file's path; empty for a solution without one.</summary>
      public FileSystemPath SolutionFilePath => (solution as Impl.SolutionElement)?.Location ?? FileSystemPath.Empty;

      /// <summary>The project whose file is at the path; null for none.</summary>
      public IProjectModelElement TryGetProjectByFullPath(FileSystemPath path) =>
        solution.GetAllProjects().FirstOrDefault(project => Equals(project.ProjectFileLocation, path));
    }
  }
}
