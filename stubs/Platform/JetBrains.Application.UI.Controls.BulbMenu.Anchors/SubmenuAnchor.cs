// Stand-in for the platform's place of a submenu in the bulb menu: below its parent's place, with its behaviour.
namespace JetBrains.Application.UI.Controls.BulbMenu.Anchors
{
  public class SubmenuAnchor : IAnchor
  {
    public SubmenuAnchor(IAnchor parent, SubmenuBehavior behavior)
    {
      Parent = parent;
      Behavior = behavior;
    }

    public IAnchor Parent { get; }

    public SubmenuBehavior Behavior { get; }
  }
}
