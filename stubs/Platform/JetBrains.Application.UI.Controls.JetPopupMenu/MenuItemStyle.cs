// Stand-in for the platform's styles of an item of a popup menu.
using System;

namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  [Flags]
  public enum MenuItemStyle
  {
    None = 0,
    Enabled = 1,
    ActionEnabled = 2,
    Submenu = 4,
    Separator = 8,
    Important = 16
  }
}
