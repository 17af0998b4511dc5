/*
 * Renders a collapsible panel model as a WPF Expander. Its content is the model's contents wrapped
 * in an EitherControl, and its header and expanded state take the model's values at render time.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [View]
  public class CollapsiblePanelViewControl : ViewControl<BeCollapsiblePanel>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, BeCollapsiblePanel automation)
    {
      return new Expander
      {
        Content = new EitherControl(automation.Contents),
        Header = automation.HeaderText.Value,
        IsExpanded = automation.IsExpanded.Value
      };
    }
  }
}
