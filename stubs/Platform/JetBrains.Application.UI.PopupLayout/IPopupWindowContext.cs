// Stand-in for the IDE's context that places a popup window (a host, not rebuilt).
namespace JetBrains.Application.UI.PopupLayout
{
  public interface IPopupWindowContext
  {
  }
}
