// Stand-in for the product's images of the files that the solution-wide analysis has seen (an engine part, carried only).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.FileImages
{
  [SolutionComponent]
  public class FileImages
  {
  }
}
