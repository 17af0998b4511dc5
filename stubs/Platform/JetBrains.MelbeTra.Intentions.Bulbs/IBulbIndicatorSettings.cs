// Stand-in for the language engine's setting of how the bulb indicates context actions (an engine, not rebuilt).
using JetBrains.TextControl.GutterMargin;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  public interface IBulbIndicatorSettings
  {
    ContextActionsIndication GetContextActionsIndicationKind();
  }
}
