/*
 * Converts one project file's task items, grouped by target name, into a processing result that
 * may be null, taking the request context as well.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel;
using JetBrains.Util;
using Microsoft.Build.Framework;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public interface ITargetOutputProcessor
  {
    [CanBeNull]
    ITargetOutputProcessingResult Process(FileSystemPath projectFilePath, Dictionary<string, ITaskItem[]> taskItemsPerTarget, IBuildRequestContext buildRequestContext);
  }
}
