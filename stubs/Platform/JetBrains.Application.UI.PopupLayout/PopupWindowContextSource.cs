// Stand-in for the platform's source of the context (anchor, owner window) of a popup opened from a control.
namespace JetBrains.Application.UI.PopupLayout
{
  public class PopupWindowContextSource
  {
  }
}
