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

    /// <summary>A layouter that docks to the anchor, the host's way.</summary>
    public DockingLayouter(Lifetime lifetime, StaticAnchoringRect anchor)
    {
      Anchor = anchor;
    }

    /// <summary>A layouter that docks to an anchor whose rectangle moves, e.g. an offset of a text control.</summary>
    public DockingLayouter(Lifetime lifetime, IPopupAnchor anchor, Anchoring2D anchoring, double offset, bool flag)
    {
      MovingAnchor = anchor;
      Anchoring = anchoring;
    }

    public DockingLayouter(Lifetime lifetime, IPopupAnchor anchor, Anchoring2D anchoring)
    {
      MovingAnchor = anchor;
      Anchoring = anchoring;
    }

    /// <summary>A layouter that docks to an anchor whose rectangle moves, on the first of the sides given that fits.</summary>
    public DockingLayouter(Lifetime lifetime, IPopupAnchor anchor, Anchoring2D[] dispositions, double offset, bool flag)
    {
      MovingAnchor = anchor;
      Dispositions = dispositions;
      Anchoring = dispositions.Length > 0 ? dispositions[0] : null;
    }

    /// <summary>A layouter that docks to the anchor on the first of the sides given that fits.</summary>
    public DockingLayouter(Lifetime lifetime, IAnchoringRect anchor, Anchoring2D[] dispositions, double offset, bool flag)
    {
      Anchor = anchor as StaticAnchoringRect;
      Dispositions = dispositions;
      Anchoring = dispositions.Length > 0 ? dispositions[0] : null;
    }

    public Anchoring2D[] Dispositions { get; }

    public StaticAnchoringRect Anchor { get; }

    public IPopupAnchor MovingAnchor { get; }

    public Anchoring2D Anchoring { get; }
  }
}
