// Stand-in for the platform's check of whether the IDE's own build runs.
namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Interaction
{
  public interface IDefaultBuildingStateChecker
  {
    bool CanCheckDefaultBuildingState();

    bool DefaultBuildIsRunning();
  }
}
