// Stand-in for the language engine's making of a context action's bulb menu item from its action (an engine, not
// rebuilt).
using JetBrains.Application.UI.Controls.BulbMenu.Anchors;
using JetBrains.MelbeTra.Feature.Services.Bulbs;
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Feature.Services.Intentions
{
  public static class IntentionActionEx
  {
    public static IntentionAction ToContextActionIntention(this IBulbAction bulbAction, IAnchor anchor = null, IconId icon = null) =>
      new IntentionAction(bulbAction, icon, anchor ?? IntentionsAnchors.ContextActionsAnchor);
  }
}
