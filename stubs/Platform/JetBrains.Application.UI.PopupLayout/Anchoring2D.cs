// Stand-in for the platform's anchoring of a popup to its anchor, both ways.

namespace JetBrains.Application.UI.PopupLayout
{
  public class Anchoring2D
  {
    /// <summary>Below the anchor, else above it.</summary>
    public static readonly Anchoring2D AnchorBottomOrTop = new Anchoring2D();
  }
}
