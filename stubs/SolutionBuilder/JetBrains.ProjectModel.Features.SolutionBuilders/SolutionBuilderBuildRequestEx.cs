// Stand-in for the platform's request of a build of the whole solution: the request that runs, or a new one that is
// started.
namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public static class SolutionBuilderBuildRequestEx
  {
    public static SolutionBuilderRequest GetOrCreateBuildRequest(this ISolutionBuilder builder)
    {
      var running = builder.RunningRequest.Value;
      if (running != null && !running.State.Value.HasFlag(BuildRunState.Finished))
        return running;
      var request = builder.CreateBuildRequest(BuildSessionTarget.Build, null);
      builder.ExecuteBuildRequest(request);
      return request;
    }
  }
}
