// Stand-in for the platform's folder of an open solution: the folder of its solution file.
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public static class SolutionDirectoryEx
  {
    extension(ISolution solution)
    {
      /// <summary>The folder of the solution file; the stand-ins' solutions are those of the project model.</summary>
      public FileSystemPath SolutionDirectory => ((Impl.SolutionElement) solution).Location.Directory;
    }
  }
}
