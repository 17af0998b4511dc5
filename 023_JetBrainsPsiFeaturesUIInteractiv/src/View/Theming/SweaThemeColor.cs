/*
 * Declares three named theme colors for a solution-wide analysis errors indicator, each defaulting
 * to gray, and a filler that assigns them system colors when a color theme is filled. Each color's
 * name string matches its field name.
 */
using System.Drawing;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Theming
{
  public class SweaThemeColor : ThemeColor
  {
    /// <summary>
    /// Private, so only the static fields below create instances of this color type.
    /// </summary>
    private SweaThemeColor([NotNull] string name, Color defaultColor) : base(name, defaultColor, false, true)
    {
    }

    public static readonly SweaThemeColor SolutionWideAnalysisErrorsIndicatorBackground =
      new SweaThemeColor("SolutionWideAnalysisErrorsIndicatorBackground", Color.Gray);

    public static readonly SweaThemeColor SolutionWideAnalysisErrorsIndicatorForeground =
      new SweaThemeColor("SolutionWideAnalysisErrorsIndicatorForeground", Color.Gray);

    public static readonly SweaThemeColor SolutionWideAnalysisErrorsIndicatorSeparator =
      new SweaThemeColor("SolutionWideAnalysisErrorsIndicatorSeparator", Color.Gray);
  }

  [ShellComponent]
  public class SweaThemeColorFiller : IThemeColorFiller
  {
    /// <summary>
    /// Replaces the gray defaults with system colors: background follows Control, foreground
    /// ControlText, and separator the darker ControlDark.
    /// </summary>
    public virtual void FillColorTheme(ColorTheme t)
    {
      t.SetGDIColor(SweaThemeColor.SolutionWideAnalysisErrorsIndicatorBackground, SystemColors.Control);
      t.SetGDIColor(SweaThemeColor.SolutionWideAnalysisErrorsIndicatorForeground, SystemColors.ControlText);
      t.SetGDIColor(SweaThemeColor.SolutionWideAnalysisErrorsIndicatorSeparator, SystemColors.ControlDark);
    }
  }
}
