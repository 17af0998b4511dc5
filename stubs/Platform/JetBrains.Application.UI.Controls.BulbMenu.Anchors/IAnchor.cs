// Stand-in for the platform's place of an item in the bulb menu.
namespace JetBrains.Application.UI.Controls.BulbMenu.Anchors
{
  public interface IAnchor
  {
  }
}
