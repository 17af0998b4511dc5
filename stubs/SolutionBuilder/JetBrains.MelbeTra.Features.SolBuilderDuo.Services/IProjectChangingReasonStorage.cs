// Stand-in for the incremental builder's storage of why projects changed.
using JetBrains.ProjectModel.Features.SolutionBuilders.Reasons;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  public interface IProjectChangingReasonStorage
  {
    ProjectChangingReasons GetCurrentReasons();
  }
}
