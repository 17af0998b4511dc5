// Stand-in for the platform's older layouter that docks a popup to its anchor on the first of the sides given that
// fits (the host places the popup); it keeps what it was given.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;

namespace JetBrains.UI.PopupLayout.Older
{
  public class DockingLayouter : IPopupLayouter
  {
    public DockingLayouter(Lifetime lifetime, AnchoringRect anchor, Anchoring2D[] dispositions)
    {
      Anchor = anchor;
      Dispositions = dispositions;
    }

    public AnchoringRect Anchor { get; }

    public Anchoring2D[] Dispositions { get; }
  }
}
