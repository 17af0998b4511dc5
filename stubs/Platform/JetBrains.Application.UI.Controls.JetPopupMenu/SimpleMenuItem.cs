// Stand-in for the platform's item of a popup menu: its text, icon, style, the text and icon at its right, and what
// choosing it does; a submenu's items are filled when it expands.
using System;
using JetBrains.DataFlow;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;

namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public class SimpleMenuItem : IMenuItemDescriptor
  {
    private readonly Action myExecute;

    public SimpleMenuItem(string text, IconId icon, Action execute)
    {
      Text = text;
      Icon = icon;
      myExecute = execute;
    }

    /// <summary>An item whose icon is an icon of this side (an icon id; another kind is not drawn).</summary>
    public SimpleMenuItem(string text, object icon, Action execute) : this(text, icon as IconId, execute)
    {
    }

    /// <summary>An item of the rich text, with no icon, that runs nothing.</summary>
    public SimpleMenuItem(RichText text) : this(text?.Text, null, null)
    {
      myRichText = text;
    }

    /// <summary>An item of the rich text and icon that runs nothing.</summary>
    public SimpleMenuItem(RichText text, IconId icon) : this(text?.Text, icon, null)
    {
      myRichText = text;
    }

    private RichText myRichText;

    RichText IMenuItemDescriptor.Text
    {
      get => myRichText ?? (Text == null ? null : new RichText(Text));
      set
      {
        myRichText = value;
        Text = value?.Text;
      }
    }

    public RichText ShortcutText { get; set; }

    public IconId TailGlyph { get; set; }

    public string Tooltip { get; set; }

    public static SimpleMenuItem CreateSeparator() => new SimpleMenuItem(null, null, null) {Style = MenuItemStyle.Separator};

    public string Text { get; private set; }

    public IconId Icon { get; set; }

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
