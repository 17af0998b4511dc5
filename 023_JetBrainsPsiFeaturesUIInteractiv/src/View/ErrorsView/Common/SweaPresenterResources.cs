/*
 * Shared icons and text styles for Swea tree nodes. Static field initializers run in textual order
 * before the static constructor body. So ADDITIONAL_INFO_STYLE is first created gray and then
 * switched to italic.
 */
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Media.Colors;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.Common
{
  public class SweaPresenterResources
  {
    public static readonly IconId ERROR_NODE_ICON = SolutionAnalysisThemedIcons.SolutionAnalysisError.Id;
    public static readonly IconId WARNING_NODE_ICON = SolutionAnalysisThemedIcons.SolutionAnalysisWarning.Id;

    public static readonly IconId INVALID_ISSUE_NODE_ICON = SolutionAnalysisThemedIcons.InvalidError.Id;

    public static readonly TextStyle ADDITIONAL_INFO_STYLE = TextStyle.FromForeColor(JetSystemColors.GrayText);

    public static readonly TextStyle TO_BE_REANALYZED_STYLE = TextStyle.FromForeColor(JetSystemColors.GrayText);

    /// <summary>
    /// Ignored issues get gray text with a gray strikeout effect and a default JetRgbaColor for the
    /// remaining color argument.
    /// </summary>
    public static readonly TextStyle IGNORED_STYLE = new TextStyle(JetFontStyles.Regular, JetSystemColors.GrayText,
      default(JetRgbaColor), TextStyle.EffectStyle.Strikeout, JetSystemColors.GrayText, null);

    /// <summary>
    /// Runs once, after every field above is initialized, so ADDITIONAL_INFO_STYLE already exists
    /// when its font style is changed.
    /// </summary>
    static SweaPresenterResources()
    {
      ADDITIONAL_INFO_STYLE.FontStyle = JetFontStyles.Italic;
    }
  }
}
