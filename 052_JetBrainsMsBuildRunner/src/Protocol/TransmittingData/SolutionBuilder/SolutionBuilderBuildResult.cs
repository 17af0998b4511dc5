/*
 * Serializable outcome of building a single project: an Id, a success flag, an error message and
 * one ProjectBuildResult, printed with the flag labelled Succeeded.
 */
using System;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  [Serializable]
  public class SolutionBuilderBuildResult : ISolutionBuilderBuildResult
  {
    public Guid Id { get; set; }
    public bool Suceeded { get; set; }
    public string ErrorMessage { get; set; }
    public ProjectBuildResult ProjectBuildResult { get; set; }

    public override string ToString()
    {
      return string.Format($"{nameof(Id)}: {{0}}, Succeeded: {{1}}, {nameof(ErrorMessage)}: {{2}}, {nameof(ProjectBuildResult)}: {{3}}", Id, Suceeded, ErrorMessage, ProjectBuildResult);
    }
  }
}
