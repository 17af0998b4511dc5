// Stand-in for the platform's holder of a build event's message.
namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public interface IBuildEventMessageHolder
  {
    string Message { get; }
  }
}
