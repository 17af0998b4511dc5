// Stand-in for the platform's kind of instance of a build tool.

namespace JetBrains.ProjectModel.MSBuild.BuildTools
{
  public enum BuildToolInstanceKind
  {
    SOLUTION
  }
}
