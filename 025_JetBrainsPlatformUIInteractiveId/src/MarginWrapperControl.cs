/*
 * Renders a BeMarginWrapper as a ContentPresenter around its contents, with the margin that
 * MarginTypes.GetMargin derives from the model's margin value.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Platform.UIInteractive.Ide.Controls.Utils;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.Wpf;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [View(ViewKind.Default)]
  public class MarginWrapperControl : ViewBase<BeMarginWrapper>
  {
    protected override System.Windows.UIElement OnRenderView(BeMarginWrapper automation)
    {
      return new System.Windows.Controls.ContentPresenter
      {
        Content = automation.Contents,
        Margin = MarginTypes.GetMargin(automation.Margin)
      };
    }
  }
}
