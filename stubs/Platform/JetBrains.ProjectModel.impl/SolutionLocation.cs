// Stand-in for the platform's location of a solution.

namespace JetBrains.ProjectModel.impl
{
  public class SolutionLocation
  {
  }
}
