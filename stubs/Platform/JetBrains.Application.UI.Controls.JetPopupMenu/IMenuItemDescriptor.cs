// Stand-in for the platform's description of an item of a popup menu: its text, icon and style, the text and icon at its
// right.
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;

namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public interface IMenuItemDescriptor
  {
    RichText Text { get; set; }
    IconId Icon { get; set; }
    MenuItemStyle Style { get; set; }
    RichText ShortcutText { get; set; }
    IconId TailGlyph { get; set; }

    /// <summary>The text shown over the item.</summary>
    string Tooltip { get; set; }
  }
}
