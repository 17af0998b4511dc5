/*
 * Serializable request to build one target of one project; each new instance gets a fresh Guid Id,
 * and the path and target stay null until set.
 */
using System;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  [Serializable]
  public class SolutionBuilderBuildRequest : ISolutionBuilderBuildRequest
  {
    public SolutionBuilderBuildRequest()
    {
      Id = Guid.NewGuid();
    }
    
    public Guid Id { get; set; }
    public string ProjectPath { get; set; }
    public string TargetToBuild { get; set; }

    public override string ToString()
    {
      return string.Format($"{nameof(Id)}: {{0}}, {nameof(ProjectPath)}: {{1}}, {nameof(TargetToBuild)}: {{2}}", Id, ProjectPath, TargetToBuild);
    }
  }
}
