/*
 * Reports a build outcome under an identifier: a success flag and an error message.
 */
using System;
using JetBrains.Util.PersistentMap;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  [Serializable]
  public class SimpleBuildResult : IBuildResult
  {
    // MelbeTra disable InconsistentNaming
    public Guid Id { get; set; }
    public bool Suceeded { get; set; }
    public string ErrorMessage { get; set; }
  }
}
