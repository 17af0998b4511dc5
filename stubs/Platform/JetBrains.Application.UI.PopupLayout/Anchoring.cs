// Stand-in for the platform's anchoring of a popup along one axis: outside or inside the anchor's near or far edge, or
// centred on it.
namespace JetBrains.Application.UI.PopupLayout
{
  public enum Anchoring
  {
    NEAR_OUTSIDE,
    NEAR_INSIDE,
    CENTER,
    FAR_INSIDE,
    FAR_OUTSIDE
  }
}
