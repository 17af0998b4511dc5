// Stand-in for the platform's description of an item of a popup menu.
namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public interface IMenuItemDescriptor
  {
  }
}
