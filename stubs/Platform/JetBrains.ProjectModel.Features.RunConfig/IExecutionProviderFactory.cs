// Stand-in for the platform's factory of the providers that start run configurations.
namespace JetBrains.ProjectModel.Features.RunConfig
{
  public interface IExecutionProviderFactory
  {
    IExecutionProvider GetRunExecutionProvider();

    IExecutionProvider GetDebugExecutionProvider();
  }
}
