// Stand-in for the product's images of the solution-wide analysis' round indicator (the icons are not drawn here: each
// is its name): the finished, off, cache locked and paused states; the rings of progress, one image for each chunk done
// from none to all, of errors, warnings, none of them and loading; the frames of their animations; the frames of
// analysing changes.
using System.Linq;
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator
{
  public static class SolutionAnalysisIndicatorRoundImages
  {
    /// <summary>The chunks of a ring of progress.</summary>
    public const int ROUND_PROGRESS_CHUNK_COUNT = 8;

    public static readonly IconId ourFinsihedErrorsImage = new IconId("SolutionAnalysisFinishedErrors");
    public static readonly IconId ourFinsihedWarningsImage = new IconId("SolutionAnalysisFinishedWarnings");
    public static readonly IconId ourFinsihedNoErrorsImage = new IconId("SolutionAnalysisFinishedNoErrors");
    public static readonly IconId ourOffImage = new IconId("SolutionAnalysisOff");
    public static readonly IconId ourCacheLockedImage = new IconId("SolutionAnalysisCacheLocked");
    public static readonly IconId ourPausedImage = new IconId("SolutionAnalysisPaused");

    public static readonly IconId[] ourErrorsProgressImages = Series("SolutionAnalysisErrorsProgress", ROUND_PROGRESS_CHUNK_COUNT + 1);
    public static readonly IconId[] ourWarningsProgressImages = Series("SolutionAnalysisWarningsProgress", ROUND_PROGRESS_CHUNK_COUNT + 1);
    public static readonly IconId[] ourNoErrorsProgressImages = Series("SolutionAnalysisNoErrorsProgress", ROUND_PROGRESS_CHUNK_COUNT + 1);
    public static readonly IconId[] ourLoadingProgressImages = Series("SolutionAnalysisLoadingProgress", ROUND_PROGRESS_CHUNK_COUNT + 1);

    public static readonly IconId[] ourErrorsProgressAnimationImages = Series("SolutionAnalysisErrorsAnimation", ROUND_PROGRESS_CHUNK_COUNT);
    public static readonly IconId[] ourWarningsProgressAnimationImages = Series("SolutionAnalysisWarningsAnimation", ROUND_PROGRESS_CHUNK_COUNT);
    public static readonly IconId[] ourNoErrorsProgressAnimationImages = Series("SolutionAnalysisNoErrorsAnimation", ROUND_PROGRESS_CHUNK_COUNT);
    public static readonly IconId[] ourLoadingProgressAnimationImages = Series("SolutionAnalysisLoadingAnimation", ROUND_PROGRESS_CHUNK_COUNT);

    public static readonly IconId[] ourAnalyzingChangesImages = Series("SolutionAnalysisAnalyzingChanges", ROUND_PROGRESS_CHUNK_COUNT);

    private static IconId[] Series(string name, int count) => Enumerable.Range(0, count).Select(i => new IconId(name + i)).ToArray();
  }
}
