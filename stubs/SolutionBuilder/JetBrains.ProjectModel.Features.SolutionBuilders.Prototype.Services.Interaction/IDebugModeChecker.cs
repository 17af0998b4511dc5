// Stand-in for the platform's check of whether the IDE debugs.
namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Interaction
{
  public interface IDebugModeChecker
  {
    bool IsInDebugMode();
  }
}
