// Stand-in for the platform's item of a popup menu: its text, icon, style and what choosing it does; a submenu's items
// are filled when it expands.
using System;
using JetBrains.DataFlow;
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public class SimpleMenuItem
  {
    private readonly Action myExecute;

    public SimpleMenuItem(string text, IconId icon, Action execute)
    {
      Text = text;
      Icon = icon;
      myExecute = execute;
    }

    public static SimpleMenuItem CreateSeparator() => new SimpleMenuItem(null, null, null) {Style = MenuItemStyle.Separator};

    public string Text { get; }

    public IconId Icon { get; }

    public MenuItemStyle Style { get; set; } = MenuItemStyle.Enabled | MenuItemStyle.ActionEnabled;

    /// <summary>Fired when the item's submenu expands, for its items to be filled.</summary>
    public Signal<ItemExpandedEventArgs> Expanded { get; } = new Signal<ItemExpandedEventArgs>("SimpleMenuItem.Expanded");

    /// <summary>The submenu, once it has expanded.</summary>
    public JetPopupMenu Submenu { get; private set; }

    /// <summary>What the menu does when the item is chosen: a submenu expands; an enabled item runs.</summary>
    public void Choose()
    {
      if ((Style & MenuItemStyle.Submenu) != 0)
        Expanded.Fire(new ItemExpandedEventArgs(Submenu = new JetPopupMenu()));
      else if ((Style & MenuItemStyle.ActionEnabled) != 0)
        myExecute?.Invoke();
    }

    public override string ToString() => Text ?? "-";
  }
}
