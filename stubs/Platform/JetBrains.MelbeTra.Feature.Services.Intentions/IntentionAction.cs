// Stand-in for the language engine's item of the bulb menu (an engine, not rebuilt): the action it runs, its place and
// its icon.
using JetBrains.Application.UI.Controls.BulbMenu.Anchors;
using JetBrains.MelbeTra.Feature.Services.Bulbs;
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Feature.Services.Intentions
{
  public class IntentionAction
  {
    public IntentionAction(IBulbAction bulbAction, IconId icon, IAnchor anchor)
    {
      BulbAction = bulbAction;
      Icon = icon;
      Anchor = anchor;
    }

    public IBulbAction BulbAction { get; }

    public IconId Icon { get; }

    public IAnchor Anchor { get; }
  }
}
