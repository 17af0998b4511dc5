// Stand-in for the platform's anchoring of a popup to its anchor, both ways.

namespace JetBrains.Application.UI.PopupLayout
{
  public class Anchoring2D
  {
    public Anchoring2D()
    {
    }

    /// <summary>The popup's place along each axis.</summary>
    public Anchoring2D(Anchoring horizontal, Anchoring vertical)
    {
      Horizontal = horizontal;
      Vertical = vertical;
    }

    public Anchoring Horizontal { get; }

    public Anchoring Vertical { get; }

    /// <summary>Below the anchor, else above it.</summary>
    public static readonly Anchoring2D AnchorBottomOrTop = new Anchoring2D();

    /// <summary>Above the anchor, else below it.</summary>
    public static readonly Anchoring2D AnchorTopOrBottom = new Anchoring2D();
  }
}
