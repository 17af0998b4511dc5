/*
 * Solution-builder result carrying exactly one project build result, annotated never null.
 */
using JetBrains.Annotations;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  public interface ISolutionBuilderBuildResult : IBuildResult
  {
    [NotNull]
    Common.ProjectBuildResult ProjectBuildResult { get; set; }
  }
}
