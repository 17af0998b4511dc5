/*
 * Serializable result of reading an evaluated project instance. ProjectInstanceProcessor fills the
 * data it carries with compile item paths only.
 */
using System;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  [Serializable]
  public class ProjectInstanceProcessingResult : IProjectInstanceProcessingResult
  {
    public IMsBuildDataTransmittingData MsBuildDataTransmittingData { get; set; }


    public override string ToString()
    {
      return string.Format("MsBuildDataTransmittingData: {0}", MsBuildDataTransmittingData);
    }
  }
}
