/*
 * Turns an MSBuild ProjectInstance into a processing result; both the request context and the
 * returned result may be null.
 */
using JetBrains.Annotations;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel;
using Microsoft.Build.Execution;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public interface IProjectInstanceProcessor
  {
    [CanBeNull]
    IProjectInstanceProcessingResult Process(ProjectInstance projectInstance, [CanBeNull]IBuildRequestContext buildRequestContext);
  }
}
