// Stand-in for the platform's place of an item at the top of the bulb menu.
namespace JetBrains.Application.UI.Controls.BulbMenu.Anchors
{
  public sealed class RootAnchor : IAnchor
  {
    public static readonly RootAnchor Instance = new RootAnchor();

    private RootAnchor()
    {
    }
  }
}
