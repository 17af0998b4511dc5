// Stand-in for the shell's popup menus service (host UI, not rebuilt): a modal menu is made, filled in by the caller
// within the lifetime of its showing, and closed; no window is shown here.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public class JetPopupMenus
  {
    public void ShowModal(JetPopupMenu.ShowWhen when, Action<Lifetime, JetPopupMenu> fill)
    {
      var showing = new LifetimeDefinition();
      try
      {
        fill(showing.Lifetime, new JetPopupMenu());
      }
      finally
      {
        showing.Terminate();
      }
    }
  }
}
