// Stand-in for the platform's older anchoring of a popup along one axis: the side of the anchor it stands at.
namespace JetBrains.UI.PopupLayout.Older
{
  public enum Anchoring
  {
    Left,
    Right,
    Top,
    VeryBottom
  }
}
