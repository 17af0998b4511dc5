/*
 * Builds reference data from the task items each target produced. It takes the list of assembly
 * targets from the BuildRequestContext and lets MsBuildRunnerUtil2.FillFromTaskItems record
 * referenced assemblies and projects into a new MsBuildDataTransmittingData.
 */
using System.Collections.Generic;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel.Util;
using JetBrains.MsBuildRunner.Runner.Common;
using Microsoft.Build.Framework;
using JetBrains.Util;

namespace JetBrains.MsBuildRunner.Runner.ProjectModel
{
  public class TargetOutputProcessor : ITargetOutputProcessor
  {
    #region ITargetOutputProcessor Members

    public ITargetOutputProcessingResult Process(
      FileSystemPath projectFilePath, Dictionary<string, ITaskItem[]> taskItemsPerTarget,
      IBuildRequestContext buildRequestContext)
    {
      // Any other context type gives null, so callers must handle a missing result.
      var context = buildRequestContext as BuildRequestContext;
      if (context == null)
        return null;

      var result = new MsBuildDataTransmittingData();
      // Relative item paths are resolved against the directory that holds the project file.
      var projLocation = projectFilePath.Directory;

      MsBuildRunnerUtil2.FillFromTaskItems(
        context.AssemblyTargets, taskItemsPerTarget, projLocation, result);
      return new TargetOutputProcessingResult { MsBuildDataTransmittingData = result };
    }

    #endregion
  }
}
