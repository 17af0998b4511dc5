// Stand-in for the IDE's host of go-to popups (a host, not rebuilt): the popups shown, until each one closes.
using System.Collections.Generic;
using JetBrains.Application;

namespace JetBrains.UI.Controls.GotoByName
{
  [ShellComponent]
  public class GotoByNameMenuComponent
  {
    public IList<GotoByNameMenu> ShownMenus { get; } = new List<GotoByNameMenu>();
  }
}
