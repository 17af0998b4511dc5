/*
 * Serializable outcome of a project-model build: an Id, a success flag, an error message and a
 * list of per-project results.
 */
using System;
using System.Collections.Generic;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  [Serializable]
  public class ProjectModelBuildResult : IProjectModelBuildResult
  {
    /// <summary>
    /// The list starts empty, so ToString's string.Join sees null only if the list is replaced.
    /// </summary>
    public ProjectModelBuildResult()
    {
      ProjectBuildResults = new List<ProjectBuildResult>();
    }

    public Guid Id { get; set; }
    public bool Suceeded { get; set; }
    public string ErrorMessage { get; set; }
    public List<ProjectBuildResult> ProjectBuildResults { get; set; }

    /// <summary>
    /// The success flag is printed under the label Succeeded, and the results are joined with ", "
    /// using each element's ToString.
    /// </summary>
    public override string ToString()
    {
      return
        string.Format( $"{nameof(Id)}: {{0}}, Succeeded: {{1}}, {nameof(ErrorMessage)}: {{2}}, {nameof(ProjectBuildResult)}: {{3}}",
          Id, Suceeded, ErrorMessage, string.Join(", ", ProjectBuildResults));
    }
  }
}
