// Stand-in for the platform's description of where a popup docks: its anchor and the anchorings it may take.
namespace JetBrains.Application.UI.PopupLayout
{
  public class DockingLayouterDescriptor
  {
    public DockingLayouterDescriptor(IPopupAnchor anchor, Anchoring2D[] dispositions)
    {
      Anchor = anchor;
      Dispositions = dispositions;
    }

    public IPopupAnchor Anchor { get; }

    public Anchoring2D[] Dispositions { get; }
  }
}
