// Stand-in for the platform's older anchoring of a popup to its anchor, both ways.
namespace JetBrains.UI.PopupLayout.Older
{
  public class Anchoring2D
  {
    public Anchoring2D(Anchoring horizontal, Anchoring vertical)
    {
      Horizontal = horizontal;
      Vertical = vertical;
    }

    public Anchoring Horizontal { get; }

    public Anchoring Vertical { get; }
  }
}
