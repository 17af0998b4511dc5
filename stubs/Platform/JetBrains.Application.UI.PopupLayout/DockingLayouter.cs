// Stand-in for the platform's layouter that docks a popup to its anchor on one of the sides the anchoring allows (the host
// places the popup); it keeps what it was given.
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.PopupLayout
{
  public class DockingLayouter : IPopupLayouter
  {
    public DockingLayouter(Lifetime lifetime, StaticAnchoringRect anchor, Anchoring2D anchoring, double offset, bool flag)
    {
      Anchor = anchor;
      Anchoring = anchoring;
    }

    public StaticAnchoringRect Anchor { get; }

    public Anchoring2D Anchoring { get; }
  }
}
