// Stand-in for the platform's maker of build requests: a request of the target for the projects (null: the whole
// solution), built by the runner given.
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class BuildRequestFactory
  {
    private readonly Lifetime myLifetime;
    private readonly ISolution mySolution;

    public BuildRequestFactory(Lifetime lifetime, ISolution solution)
    {
      myLifetime = lifetime;
      mySolution = solution;
    }

    /// <summary>The advanced settings are the runner's (the stand-in's runners take none).</summary>
    public SolutionBuilderRequest CreateBuildRequest(IBuildSessionTarget target, ISolutionBuilderRunner runner, IProject[] projects,
      SolutionBuilderRequestSilentMode silentMode, object advancedSettings) =>
      new SolutionBuilderRequest(myLifetime, mySolution, target, projects, runner,
        silentMode == SolutionBuilderRequestSilentMode.UseDefaultValue ? SolutionBuilderRequestSilentMode.NoSilent : silentMode);
  }
}
