// Stand-in for the platform's component that tells whether a build runs, or is being cancelled, from the builder's
// running request.
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class BuildIsRunning
  {
    public BuildIsRunning(Lifetime lifetime, ISolutionBuilder solutionBuilder)
    {
      BuildIsRunnning = new Property<bool>(lifetime, "BuildIsRunning.BuildIsRunnning");
      BuildIsCancelling = new Property<bool>(lifetime, "BuildIsRunning.BuildIsCancelling");
      solutionBuilder.RunningRequest.ForEachValue(lifetime, (requestLifetime, request) =>
      {
        if (request == null)
        {
          BuildIsRunnning.Value = false;
          BuildIsCancelling.Value = false;
          return;
        }
        void Update()
        {
          var finished = request.State.Value.HasFlag(BuildRunState.Finished);
          BuildIsRunnning.Value = request.State.Value == BuildRunState.Running;
          BuildIsCancelling.Value = !finished && request.HasCancelled.Value;
        }
        request.State.Change.Advise(requestLifetime, _ => Update());
        request.HasCancelled.Change.Advise(requestLifetime, _ => Update());
        Update();
      });
    }

    public IProperty<bool> BuildIsRunnning { get; }

    public IProperty<bool> BuildIsCancelling { get; }
  }
}
