// Stand-in for the platform's tooltips of WPF elements: the handler is asked for an element's tooltip by the tooltip
// manager's event while the lifetime lasts.
using System.Windows;
using JetBrains.Lifetimes;

namespace JetBrains.UI.SrcView.Tooltips.Avalon
{
  public static class AvalonTooltips
  {
    public static void OnGetJetTooltipEvent(UIElement element, Lifetime lifetime, GetJetTooltipEventHandler handler) =>
      lifetime.Bracket(() => element.AddHandler(AvalonTooltipManagerComponent.GetJetTooltipEvent, handler),
        () => element.RemoveHandler(AvalonTooltipManagerComponent.GetJetTooltipEvent, handler));
  }
}
