/*
 * Renders the indicator automation as a single-line WPF TextBlock whose text, brush, underline and
 * font follow the automation's properties for the render lifetime. Text that does not fit is cut
 * with an ellipsis instead of wrapping.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI.Controls;
using JetBrains.UI.DataFlow;
using JetBrains.UI.Extensions;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Media.Colors;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  [View]
  public class FilesCountStatusIndicatorView : ViewControl<FilesCountStatusIndicatorAutomation>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, FilesCountStatusIndicatorAutomation automation)
    {
      var txt = new TextBlock
      {
        VerticalAlignment = VerticalAlignment.Center,
        TextWrapping = TextWrapping.NoWrap,
        TextTrimming = TextTrimming.CharacterEllipsis
      };

      // The bindable run keeps the TextBlock's text in step with Label.
      txt.Append(new RunBindable().BindFrom(lifetime, automation.Label));
      // Each JetRgbaColor is turned into a WPF brush before it is assigned to Foreground.
      automation.ForeColor.FlowInto(lifetime, txt, TextBlock.ForegroundProperty, pix => pix.ToAvalonBrush());

      automation.IsHot.WhenTrue(lifetime, lifeIsHot =>
      {
        // The underline is added under the lifetime given by WhenTrue, which ties it to the
        // periods when IsHot is true; the decoration is frozen before it is added.
        var decoration = new TextDecoration {Location = TextDecorationLocation.Underline};
        txt.TextDecorations.Add(lifeIsHot, decoration.Freezed());
      });

      // Each new font value is applied directly to the TextBlock.
      automation.Font.Change.Advise_HasNew(lifetime, args => args.New.ApplyTo(txt));

      return txt;
    }
  }
}
