// Stand-in for the platform's runner of builds, which a solution builder hands its requests to.
namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public interface ISolutionBuilderRunner
  {
    /// <summary>Whether the runner builds only what changed.</summary>
    bool IsIncremental { get; }

    /// <summary>Whether the runner is the IDE's own builder.</summary>
    bool IsDefault();
  }
}
