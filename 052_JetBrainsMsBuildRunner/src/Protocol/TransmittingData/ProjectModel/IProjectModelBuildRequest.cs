/*
 * Defines a project-model build request: the project paths and targets to build, whether to use
 * the results cache, whether to unload projects afterwards, and an optional context.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  public interface IProjectModelBuildRequest : IBuildRequest
  {
    [NotNull, ItemNotNull]
    List<string> ProjectPaths { get; set; }

    [ItemNotNull, NotNull]
    List<string> TargetsToBuild { get; set; }

    bool UseResultsCache { get; set; }

    bool UnloadProjectsOnCompletion { get; set; }

    [CanBeNull]
    IBuildRequestContext BuildRequestContext { get; set; }
  }
}
