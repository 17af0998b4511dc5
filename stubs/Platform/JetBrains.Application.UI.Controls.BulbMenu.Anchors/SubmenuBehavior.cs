// Stand-in for the platform's behaviour of a submenu of the bulb menu: Executable runs its first item when the submenu
// itself is chosen.
namespace JetBrains.Application.UI.Controls.BulbMenu.Anchors
{
  public enum SubmenuBehavior
  {
    Executable
  }
}
