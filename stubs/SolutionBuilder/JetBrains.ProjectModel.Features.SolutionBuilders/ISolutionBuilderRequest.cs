// Stand-in for the platform's view of a build request that continuous testing's indicator follows: its state and
// whether it had errors or was cancelled.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public interface ISolutionBuilderRequest
  {
    IProperty<BuildRunState> State { get; }

    IProperty<bool> HasErrors { get; }

    IProperty<bool> HasCancelled { get; }
  }
}
