// Stand-in for the platform's context that a run configuration is started in: the solution and how it is started.
namespace JetBrains.ProjectModel.Features.RunConfig
{
  public class RunConfigContext
  {
    public ISolution Solution { get; set; }

    public IExecutionProvider ExecutionProvider { get; set; }
  }
}
