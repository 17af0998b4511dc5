// Stand-in for the build host's result of one copy of a copy task.
using System;

namespace JetBrains.Platform.MsBuildHost.Models
{
  public class RdCopyTaskResult
  {
    public RdCopyTaskResult(string targetName, string source, string destination, DateTime sourceTimestamp,
      DateTime destinationTimestamp, bool isValid = true, bool redundant = false, string errorMessage = null)
    {
      TargetName = targetName;
      Source = source;
      Destination = destination;
      SourceTimestamp = sourceTimestamp;
      DestinationTimestamp = destinationTimestamp;
      IsValid = isValid;
      Redundant = redundant;
      ErrorMessage = errorMessage;
    }

    public string TargetName { get; }

    public string Source { get; }

    public string Destination { get; }

    public DateTime SourceTimestamp { get; }

    public DateTime DestinationTimestamp { get; }

    public bool IsValid { get; }

    public bool Redundant { get; }

    public string ErrorMessage { get; }
  }
}
