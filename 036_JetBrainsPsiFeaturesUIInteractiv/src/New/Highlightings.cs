/*
 * Registers three project-log highlighters that share one group, the error layer and a bold
 * underline, and differ only in green, orange or red text; the constants below are the ids they
 * are registered under.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  using TextControl.DocumentMarkup;

  /// <summary>
  /// Each attribute takes its id from a constant of this class, so changing a constant's text
  /// changes the registered id.
  /// </summary>
  [RegisterHighlighter(SuccededId,
    GroupId = "#RIDER_UNSUPPORTED#",
    Layer = HighlighterLayer.ERROR, EffectType = EffectType.BOLD_LINE_UNDERSCORE, ForegroundColor = "Green")]
  [RegisterHighlighter(WarningId,
    GroupId = "#RIDER_UNSUPPORTED#",
    Layer = HighlighterLayer.ERROR, EffectType = EffectType.BOLD_LINE_UNDERSCORE, ForegroundColor = "Orange")]
  [RegisterHighlighter(ErrorId,
    GroupId = "#RIDER_UNSUPPORTED#",
    Layer = HighlighterLayer.ERROR, EffectType = EffectType.BOLD_LINE_UNDERSCORE, ForegroundColor = "Red")]
  public static class Highlightings
  {
    /// <summary>
    /// The three values are distinct, so each colour gets its own registration.
    /// </summary>
    public const string SuccededId = "MelbeTra project log succeded";
    public const string WarningId = "MelbeTra project log warning";
    public const string ErrorId = "MelbeTra project log error";
  }
}
