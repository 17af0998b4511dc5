// Stand-in for the platform's popup menu: what a caller fills in before it is shown; no window here.
using JetBrains.Application.UI.Controls;

namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public class JetPopupMenu
  {
    public enum ShowWhen
    {
      /// <summary>Shown with its items, or with the no-items banner when it has none.</summary>
      NoItemsBannerIfNoItems
    }

    /// <summary>The items set, in order.</summary>
    public System.Collections.Generic.IList<SimpleMenuItem> Items { get; private set; } = new SimpleMenuItem[0];

    public void SetItems(params SimpleMenuItem[] items) => Items = items;

    /// <summary>What the menu shows when it has no items.</summary>
    public WindowlessControlAutomation NoItemsBanner { get; set; }
  }
}
