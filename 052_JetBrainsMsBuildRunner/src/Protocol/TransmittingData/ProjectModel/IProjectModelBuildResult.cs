/*
 * Extends the common build result with a per-project result list that is annotated never null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  public interface IProjectModelBuildResult : SolutionBuilder.IBuildResult
  {
    [NotNull]
    List<Common.ProjectBuildResult> ProjectBuildResults { get; set; }
  }
}
