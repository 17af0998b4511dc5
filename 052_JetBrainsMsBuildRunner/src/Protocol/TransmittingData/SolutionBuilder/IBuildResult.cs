/*
 * Common result shape: a Guid id, a success flag and an error message that may be null.
 */
using System;
using JetBrains.Annotations;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  public interface IBuildResult
  {
    Guid Id { get; set; }

    bool Suceeded { get; set; }

    [CanBeNull]
    string ErrorMessage { get; set; }
  }
}
