// Stand-in for the product's icons of the solution-wide analysis (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources
{
  public static class SolutionAnalysisThemedIcons
  {
    public sealed class FilterIssues
    {
      public static IconId Id { get; } = new IconId(nameof(FilterIssues));
    }

    public sealed class IgnoreErrors
    {
      public static IconId Id { get; } = new IconId(nameof(IgnoreErrors));
    }

    public sealed class InvalidError
    {
      public static IconId Id { get; } = new IconId(nameof(InvalidError));
    }

    public sealed class ReanalyzeAllFiles
    {
      public static IconId Id { get; } = new IconId(nameof(ReanalyzeAllFiles));
    }

    public sealed class ShowIgnoredErrors
    {
      public static IconId Id { get; } = new IconId(nameof(ShowIgnoredErrors));
    }

    public sealed class SolutionAnalysis
    {
      public static IconId Id { get; } = new IconId(nameof(SolutionAnalysis));
    }

    public sealed class SolutionAnalysisContinue
    {
      public static IconId Id { get; } = new IconId(nameof(SolutionAnalysisContinue));
    }

    public sealed class SolutionAnalysisError
    {
      public static IconId Id { get; } = new IconId(nameof(SolutionAnalysisError));
    }

    public sealed class SolutionAnalysisNA
    {
      public static IconId Id { get; } = new IconId(nameof(SolutionAnalysisNA));
    }

    public sealed class SolutionAnalysisOptions
    {
      public static IconId Id { get; } = new IconId(nameof(SolutionAnalysisOptions));
    }

    public sealed class SolutionAnalysisPause
    {
      public static IconId Id { get; } = new IconId(nameof(SolutionAnalysisPause));
    }

    public sealed class SolutionAnalysisToolWindow
    {
      public static IconId Id { get; } = new IconId(nameof(SolutionAnalysisToolWindow));
    }

    public sealed class SolutionAnalysisWarning
    {
      public static IconId Id { get; } = new IconId(nameof(SolutionAnalysisWarning));
    }

    public sealed class UnignoreErrors
    {
      public static IconId Id { get; } = new IconId(nameof(UnignoreErrors));
    }
  }
}
