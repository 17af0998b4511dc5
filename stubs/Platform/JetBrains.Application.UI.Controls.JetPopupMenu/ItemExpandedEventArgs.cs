// Stand-in for the platform's expansion of an item's submenu, whose items the handler fills.
namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public class ItemExpandedEventArgs
  {
    public ItemExpandedEventArgs(JetPopupMenu submenu)
    {
      Submenu = submenu;
    }

    public JetPopupMenu Submenu { get; }
  }
}
