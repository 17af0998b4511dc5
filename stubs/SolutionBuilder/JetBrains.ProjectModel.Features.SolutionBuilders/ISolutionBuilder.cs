// Stand-in for the platform's solution builder: the request it runs, whether it is ready, and how it starts and stops
// builds.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public interface ISolutionBuilder
  {
    /// <summary>The request that runs, or null between builds.</summary>
    IProperty<SolutionBuilderRequest> RunningRequest { get; }

    IProperty<bool> IsReady { get; }

    /// <summary>Whether the builder builds only what changed.</summary>
    bool IsIncremental { get; }

    /// <summary>Whether the IDE's own builder is the one in use.</summary>
    bool IsDefault();

    bool IsRunning();

    /// <summary>A request of the target for the projects (null: the whole solution).</summary>
    SolutionBuilderRequest CreateBuildRequest(IBuildSessionTarget target, IProject[] projects);

    void ExecuteBuildRequest(SolutionBuilderRequest request);

    /// <summary>Takes a request of a build that another builder (the IDE's) started as the one that runs.</summary>
    void SetupBuildRequestCreatedExternal(SolutionBuilderRequest request);

    /// <summary>Cancels the request that runs.</summary>
    void Abort();
  }
}
