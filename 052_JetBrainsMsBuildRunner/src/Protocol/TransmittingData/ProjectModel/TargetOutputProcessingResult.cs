/*
 * Serializable result of processing target outputs. TargetOutputProcessor fills the data it
 * carries with referenced assemblies and referenced projects.
 */
using System;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  [Serializable]
  public class TargetOutputProcessingResult : ITargetOutputProcessingResult
  {
    public IMsBuildDataTransmittingData MsBuildDataTransmittingData { get; set; }

    public override string ToString()
    {
      return string.Format("MsBuildDataTransmittingData: {0}",
                           MsBuildDataTransmittingData);
    }
  }
}
