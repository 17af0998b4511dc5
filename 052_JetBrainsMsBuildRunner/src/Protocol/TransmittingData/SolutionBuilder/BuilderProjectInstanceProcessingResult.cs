/*
 * Serializable result for the solution builder. It holds the project's relevant input files, each
 * with its item type, and the copy settings read from the project's properties.
 */
using System;
using System.Collections.Generic;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  [Serializable]
  public class BuilderProjectInstanceProcessingResult : IProjectInstanceProcessingResult
  {
    /// <summary>
    /// Inputs starts empty, so a result built without a list can still be filled and printed.
    /// </summary>
    public BuilderProjectInstanceProcessingResult()
    {
      Inputs = new List<ProjectInputItem>();
    }

    public List<ProjectInputItem> Inputs { get; set; }
    public CopyTaskGlobalProperties CopyTaskGlobalProperties { get; set; }


    public override string ToString()
    {
      return string.Format("Inputs: {0}, CopyTaskGlobalProperties: {1}",
                           string.Join("; ", Inputs), CopyTaskGlobalProperties);
    }
  }
}
