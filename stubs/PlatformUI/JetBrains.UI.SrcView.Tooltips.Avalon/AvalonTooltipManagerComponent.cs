// Stand-in for the IDE's manager of tooltips over WPF elements (a host, not rebuilt): the routed event by which it asks
// an element for its tooltip.
using System.Windows;

namespace JetBrains.UI.SrcView.Tooltips.Avalon
{
  public class AvalonTooltipManagerComponent
  {
    public static readonly RoutedEvent GetJetTooltipEvent = EventManager.RegisterRoutedEvent("GetJetTooltip", RoutingStrategy.Bubble,
      typeof(GetJetTooltipEventHandler), typeof(AvalonTooltipManagerComponent));
  }
}
