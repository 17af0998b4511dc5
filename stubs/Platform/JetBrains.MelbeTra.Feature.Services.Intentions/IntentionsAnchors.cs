// Stand-in for the language engine's places of the bulb menu's groups (an engine, not rebuilt).
using JetBrains.Application.UI.Controls.BulbMenu.Anchors;

namespace JetBrains.MelbeTra.Feature.Services.Intentions
{
  public static class IntentionsAnchors
  {
    public static readonly IAnchor ContextActionsAnchor = new GroupAnchor();

    private sealed class GroupAnchor : IAnchor
    {
    }
  }
}
