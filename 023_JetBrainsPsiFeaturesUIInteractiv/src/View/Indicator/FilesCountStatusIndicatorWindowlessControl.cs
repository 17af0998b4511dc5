/*
 * Paints the same indicator automation without a WPF element, as a rich-text tip painter of which
 * several instances may exist. The label flows into RichTextBlock, and ForeColor and IsHot are
 * merged into RenderParams.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI;
using JetBrains.UI.Controls;
using JetBrains.UI.DataFlow;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  [View(ViewKind.MultipleInstance)]
  public class FilesCountStatusIndicatorWindowlessControl : RichTextTipPainter, IView<FilesCountStatusIndicatorAutomation>
  {
    public FilesCountStatusIndicatorWindowlessControl(Lifetime lifetime, FilesCountStatusIndicatorAutomation automation)
      : base(string.Empty)
    {
      automation.Label.FlowInto(lifetime, RichTextBlock, s => (RichTextBlock) s);

      // Font is read only when ForeColor or IsHot changes, so a font change on its own does not
      // rebuild RenderParams.
      PropertyBinding.Create2(lifetime, automation.ForeColor, automation.IsHot,
        RenderParams, (color, isHot) => new RenderParams
        {
          NeutralForegroundColor = color,
          EffectColor = color,
          FontOverride = automation.Font.Value,
          Effect = isHot ? TextStyle.EffectStyle.Underline : TextStyle.EffectStyle.None
        });
    }
  }
}
