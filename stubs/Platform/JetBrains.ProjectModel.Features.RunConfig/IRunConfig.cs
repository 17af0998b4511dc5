// Stand-in for the platform's run configuration (which project starts, and how).
namespace JetBrains.ProjectModel.Features.RunConfig
{
  public interface IRunConfig
  {
    void Execute(RunConfigContext context);
  }
}
