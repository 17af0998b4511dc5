// Stand-in for the incremental builder's storage of why projects changed: each project that the change tracker holds
// dirty, as forced to build.
using System.Linq;
using JetBrains.Application.Parts;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services.ChangingTracking.Inputs;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Reasons;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class ProjectChangingReasonStorage : IProjectChangingReasonStorage
  {
    private readonly IProjectChangeTracker myChangeTracker;

    public ProjectChangingReasonStorage(IProjectChangeTracker changeTracker)
    {
      myChangeTracker = changeTracker;
    }

    public ProjectChangingReasons GetCurrentReasons() => new ProjectChangingReasons(
      myChangeTracker.GetDirtyState(SolutionDirtyStateResetMode.DontReset).DirtyProjects
        .Select(project => new ProjectChangingInfo(ProjectChangingType.Forced, new ProjectChangeReason(project, "Marked as dirty")))
        .ToList());
  }
}
