/*
 * Serializable request that names the project paths and targets to build, with flags for reusing
 * cached results and unloading projects afterwards.
 */
using System;
using System.Collections.Generic;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  [Serializable]
  public class ProjectModelBuildRequest : IProjectModelBuildRequest
  {
    /// <summary>
    /// By default both lists are empty, every instance gets a fresh Guid Id, result caching is on
    /// and unloading is off.
    /// </summary>
    public ProjectModelBuildRequest()
    {
      ProjectPaths = new List<string>();
      TargetsToBuild = new List<string>();
      Id = Guid.NewGuid();
      UseResultsCache = true;
      UnloadProjectsOnCompletion = false;
    }

    public Guid Id { get; set; }
    public List<string> ProjectPaths { get; set; }
    public List<string> TargetsToBuild { get; set; }
    public bool UseResultsCache { get; set; }
    public bool UnloadProjectsOnCompletion { get; set; }
    public IBuildRequestContext BuildRequestContext { get; set; }

    public override string
      ToString()
    {
      // Each list is joined with "; ", so the paths a and b print as "ProjectPaths: a; b". If
      // either list is replaced with null, string.Join throws here.
      return
        string.Format($"{nameof(Id)}: {{0}}, {nameof(ProjectPaths)}: {{1}}, {nameof(TargetsToBuild)}: {{2}}, {nameof(UseResultsCache)}: {{3}}, {nameof(UnloadProjectsOnCompletion)}: {{4}}, {nameof(BuildRequestContext)}: {{5}}",
          Id,
          string.Join("; ",
            ProjectPaths),
          string.Join("; ",
            TargetsToBuild), UseResultsCache, UnloadProjectsOnCompletion, BuildRequestContext);
    }
  }
}
