/*
 * Serializable wrapper around the result of processing a build's target outputs. That result may
 * be null, and ToString then prints it as empty.
 */
using System;
using JetBrains.Annotations;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.Common
{
  [Serializable]
  public class TargetsBuildResult
  {
    [CanBeNull]
    public ITargetOutputProcessingResult
      TargetOutputProcessingResults { get; set; }

    public override string ToString()
    {
      return string.Format("TargetOutputProcessingResults: {0}",
                           TargetOutputProcessingResults);
    }
  }
}
