// Stand-in for the platform's provider that starts a run configuration: to run it, or to debug it.
namespace JetBrains.ProjectModel.Features.RunConfig
{
  public interface IExecutionProvider
  {
  }
}
