/*
 * Serializable wrapper around the processing result computed from an evaluated MSBuild project
 * instance, with a ToString that prints that result.
 */
using System;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.Common
{
  [Serializable]
  public class ProjectInstanceResult
  {
    public IProjectInstanceProcessingResult ProjectInstanceProcessingResult { get; set; }


    public override string ToString()
    {
      return string.Format("ProjectInstanceProcessingResult: {0}", ProjectInstanceProcessingResult);
    }
  }
}
