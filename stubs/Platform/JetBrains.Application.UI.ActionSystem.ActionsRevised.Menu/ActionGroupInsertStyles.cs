// Stand-in for the platform's ways an action group shows inside its parent menu.
using System;

namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  [Flags]
  public enum ActionGroupInsertStyles
  {
    None = 0,
    Separated = 1,
    Submenu = 2,
    Inline = 4,
    Embedded = 8,
    VisualElements = 16
  }
}
