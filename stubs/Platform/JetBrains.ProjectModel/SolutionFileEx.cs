// Stand-in for the platform's solution file of a solution: the open solution's own file.
using JetBrains.ProjectModel.Impl;

namespace JetBrains.ProjectModel
{
  public static class SolutionFileEx
  {
    extension(ISolution solution)
    {
      /// <summary>Null for a solution that has no file.</summary>
      public IProjectFile SolutionFile => (solution as SolutionElement)?.SolutionFile;
    }
  }
}
