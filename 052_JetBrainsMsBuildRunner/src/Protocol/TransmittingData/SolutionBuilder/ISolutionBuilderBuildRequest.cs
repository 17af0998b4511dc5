/*
 * Solution-builder request naming a single project path and a single target, unlike the
 * project-model request's lists.
 */
namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  public interface ISolutionBuilderBuildRequest : JetBrains.MsBuildRunner.Protocol.TransmittingData.Common.IBuildRequest
  {
    string ProjectPath { get; set; }
    string TargetToBuild { get; set; }
  }
}
