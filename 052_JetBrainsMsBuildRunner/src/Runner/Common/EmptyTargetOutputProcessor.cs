/*
 * Target output processor with no effect: Process ignores the project path, the target outputs and
 * the request context, and returns null.
 */
using System.Collections.Generic;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel;
using JetBrains.Util;
using Microsoft.Build.Framework;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public class EmptyTargetOutputProcessor : ITargetOutputProcessor
  {
    public ITargetOutputProcessingResult Process(FileSystemPath projectFilePath, Dictionary<string, ITaskItem[]> taskItemsPerTarget, IBuildRequestContext buildRequestContext)
    {
      return null;
    }
  }
}
