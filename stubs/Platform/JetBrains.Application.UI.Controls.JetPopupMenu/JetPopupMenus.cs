// Stand-in for the shell's popup menus service (host UI, not rebuilt): a modal menu is made, filled in by the caller
// within the lifetime of its showing, and closed; a menu shown for a lifetime is made and filled, and stays shown until
// the lifetime ends; no window is shown here.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public class JetPopupMenus
  {
    /// <summary>The menus shown, until their lifetimes end.</summary>
    public System.Collections.Generic.List<JetPopupMenu> ShownMenus { get; } = new System.Collections.Generic.List<JetPopupMenu>();

    public void Show(Lifetime lifetime, JetPopupMenu.ShowWhen when, Action<Lifetime, JetPopupMenu> fill)
    {
      var showing = Lifetime.Define(lifetime);
      var menu = new JetPopupMenu();
      fill(showing.Lifetime, menu);
      ShownMenus.Add(menu);
      showing.Lifetime.OnTermination(() => ShownMenus.Remove(menu));
    }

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
