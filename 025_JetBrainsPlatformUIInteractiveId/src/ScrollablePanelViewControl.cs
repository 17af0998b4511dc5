/*
 * Renders a scrollable panel model as WPF. The content is always wrapped in an EitherControl, and
 * a ScrollViewer is added around it only when the scrollbar policy allows scrolling on at least
 * one axis. Each allowed axis gets Auto scrollbars and each disallowed axis gets Hidden ones. The
 * model's size becomes a minimum size on whichever element is returned.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Platform.UIInteractive.Ide.Controls.Utils;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [View]
  public class ScrollablePanelViewControl : ViewControl<BeScrollablePanel>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, BeScrollablePanel automation)
    {
      var scrollViewer = new ScrollViewer
      {
        HorizontalScrollBarVisibility = automation.ScrollbarPolicy.AllowHorizontalScrollbars ? ScrollBarVisibility.Auto : ScrollBarVisibility.Hidden,
        VerticalScrollBarVisibility = automation.ScrollbarPolicy.AllowVerticalScrollbars ? ScrollBarVisibility.Auto : ScrollBarVisibility.Hidden
      };

      var content = new EitherControl(automation.Content);

      // With neither axis scrollable, the ScrollViewer built above is dropped and the bare content
      // is returned.
      var shouldWrapInScrollViewer = automation.ScrollbarPolicy.AllowHorizontalScrollbars ||
                                     automation.ScrollbarPolicy.AllowVerticalScrollbars;

      var mostLikelyFrameworkElement = shouldWrapInScrollViewer
        ? (FrameworkElement)scrollViewer
        : content;

      var sizeInPixels = ControlUtils.GetSize(automation.Size);
      (float height, float width) = (sizeInPixels.height, sizeInPixels.width);

      // A negative width or height is skipped. For example, width -1 and height 40 set only
      // MinHeight to 40 and leave MinWidth at its default.
      if (width >= 0) mostLikelyFrameworkElement.MinWidth = width;
      if (height >= 0) mostLikelyFrameworkElement.MinHeight = height;

      if (!shouldWrapInScrollViewer)
        return content;

      scrollViewer.Content = content;
      return scrollViewer;
    }
  }
}
