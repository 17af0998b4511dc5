// Stand-in for the platform's solution builder component. It builds nothing: a request it executes becomes the running
// one, and the runner that was given (the IDE's own when none was) reports its events and its end; aborting cancels it.
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class SolutionBuilder : ISolutionBuilder
  {
    private readonly Lifetime myLifetime;
    private readonly ISolution mySolution;

    public SolutionBuilder(Lifetime lifetime, ISolution solution, ISolutionBuilderRunner runner = null)
    {
      myLifetime = lifetime;
      mySolution = solution;
      Runner = runner;
      RunningRequest = new Property<SolutionBuilderRequest>(lifetime, "SolutionBuilder.RunningRequest");
      IsReady = new Property<bool>(lifetime, "SolutionBuilder.IsReady", true);
    }

    /// <summary>The runner that builds; null for the IDE's own builder.</summary>
    public ISolutionBuilderRunner Runner { get; }

    public IProperty<SolutionBuilderRequest> RunningRequest { get; }

    public IProperty<bool> IsReady { get; }

    public bool IsIncremental => Runner != null && Runner.IsIncremental;

    public bool IsDefault() => Runner == null || Runner.IsDefault();

    public bool IsRunning() => RunningRequest.Value != null && !RunningRequest.Value.State.Value.HasFlag(BuildRunState.Finished);

    public SolutionBuilderRequest CreateBuildRequest(IBuildSessionTarget target, IProject[] projects) =>
      new SolutionBuilderRequest(myLifetime, mySolution, target, projects, Runner);

    public void ExecuteBuildRequest(SolutionBuilderRequest request)
    {
      RunningRequest.Value = request;
      request.State.Value = BuildRunState.Running;
    }

    public void SetupBuildRequestCreatedExternal(SolutionBuilderRequest request) => RunningRequest.Value = request;

    public void Abort()
    {
      var request = RunningRequest.Value;
      if (request == null || request.State.Value.HasFlag(BuildRunState.Finished))
        return;
      request.HasCancelled.Value = true;
      request.Finish(false);
    }
  }
}
