using JetBrains.Application;
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.MsBuild
{
  /// <summary>
  /// Holds the solution that the IDE has open; the solution manager opens a solution for each
  /// value set here and closes it when the value changes.
  /// </summary>
  [ShellComponent]
  public class MsBuildSolutionHost
  {
    public MsBuildSolutionHost(Lifetime lifetime)
    {
      MsBuildSolution = new Property<MsBuildSolution>(lifetime, "MsBuildSolutionHost.MsBuildSolution");
    }

    public IProperty<MsBuildSolution> MsBuildSolution { get; }
  }
}
