/*
 * Project instance processor with no effect: Process ignores both arguments and returns null.
 */
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel;
using Microsoft.Build.Execution;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public class EmptyProjectInstanceProcessor : IProjectInstanceProcessor
  {
    public IProjectInstanceProcessingResult Process(ProjectInstance projectInstance, IBuildRequestContext buildRequestContext)
    {
      return null;
    }
  }
}
