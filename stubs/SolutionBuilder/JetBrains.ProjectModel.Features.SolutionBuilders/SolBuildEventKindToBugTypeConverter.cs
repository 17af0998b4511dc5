// Stand-in for the platform's converter between the kinds of a session's events and those of the build's log.
using System;
using JetBrains.Platform.BuildEvents;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public sealed class SolBuildEventKindToBugTypeConverter
  {
    public static readonly SolBuildEventKindToBugTypeConverter Instance = new SolBuildEventKindToBugTypeConverter();

    /// <summary>The session's kind of an event of the log.</summary>
    public SolBuildEventKind ConvertBack(BuildEventKind kind)
    {
      switch (kind)
      {
        case BuildEventKind.Error:
          return SolBuildEventKind.Error;
        case BuildEventKind.Warning:
          return SolBuildEventKind.Warning;
        case BuildEventKind.Message:
          return SolBuildEventKind.Output;
        default:
          throw new ArgumentOutOfRangeException(nameof(kind), kind, null);
      }
    }
  }
}
