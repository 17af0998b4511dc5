// Stand-in for the platform's layouter of a popup: where the popup stands against its anchor (the host places it).
namespace JetBrains.Application.UI.PopupLayout
{
  public interface IPopupLayouter
  {
  }
}
