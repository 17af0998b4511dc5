/*
 * Serializable build output kinds, with None as the default value.
 */
using System;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  [Serializable]
  public enum BugTypeTransmittingData
  {
    None,
    Error,
    Warning,
    Message,
    Status,
    Console
  }
}
