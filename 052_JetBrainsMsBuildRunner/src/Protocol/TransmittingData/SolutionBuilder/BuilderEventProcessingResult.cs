/*
 * Serializable event-processing result that bundles copy-task results with the collected
 * diagnostics; nothing sets either one, so each stays null unless assigned.
 */
using System;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  [Serializable]
  public class BuilderEventProcessingResult : IBuildEventProcessingResult
  {
    public CopyTasksResults CopyTaskResults { get; set; }
    public BugInfoTransmittingDatas BugInfoTransmittingDatas { get; set; }
  }
}
