// Stand-in for the platform's rectangle that a popup is anchored to.
namespace JetBrains.Application.UI.PopupLayout
{
  public interface IAnchoringRect
  {
  }
}
