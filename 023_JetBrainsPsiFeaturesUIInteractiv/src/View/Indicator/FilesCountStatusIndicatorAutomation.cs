/*
 * Holds the observable state that the files-count status indicator views draw from: a label, a hot
 * flag, a font and a foreground color, each created for the given lifetime. The font is taken from
 * the application's dialog font, and the foreground color is derived from the status bar's current
 * color pair.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util.Colors;
using JetBrains.Util.Media;
using JetBrains.Util.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  public class FilesCountStatusIndicatorAutomation : AAutomation
  {
    public readonly IProperty<JetRgbaColor> ForeColor;
    public readonly IProperty<JetFont> Font;
    public readonly IProperty<bool> IsHot;
    public readonly IProperty<string> Label;

    public FilesCountStatusIndicatorAutomation(Lifetime lifetime, IUIApplication application)
    {
      IsHot = new Property<bool>(lifetime, "IsHot");
      Label = new Property<string>(lifetime, "Label");
      ForeColor = new Property<JetRgbaColor>(lifetime, "ForeColor");
      Font = application.Theming.DialogFont;

      // Create2 passes the two status bar colors to MixForeColor and writes the result into
      // ForeColor for as long as the lifetime lasts.
      PropertyBinding.Create2(
        lifetime,
        application.Theming.StatusBarColors.CurrentStatusBarColors.Item1,
        application.Theming.StatusBarColors.CurrentStatusBarColors.Item2,
        ForeColor, MixForeColor);
    }

    [NotNull]
    private static JetRgbaColor MixForeColor([NotNull] JetRgbaColor colorBack, [NotNull] JetRgbaColor colorFore)
    {
      // Red is the requested foreground, and GetContrastedForeground adjusts it against the status
      // bar background before it is returned.
      var fore = JetRgbaColors.Red;
      return ColorManagement.GetContrastedForeground(colorBack, fore, 0.45, 0.02, 0.66);
    }
  }
}
