// Stand-in for the platform's target of a build session.

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public interface IBuildSessionTarget
  {
  }
}
