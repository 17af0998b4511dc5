/*
 * Renders a margin-wrapper model as a WPF ContentControl that hosts the model's contents directly
 * and applies the Thickness that MarginTypes.GetMargin maps from the model's margin value.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Platform.UIInteractive.Ide.Controls.Utils;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [View]
  public class MarginWrapperViewControl : ViewControl<BeMarginWrapper>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, BeMarginWrapper automation)
    {
      return new ContentControl
      {
        Content = automation.Contents,
        Margin = MarginTypes.GetMargin(automation.Margin)
      };
    }
  }
}
