// Stand-in for the platform's context of popups over the main window.
namespace JetBrains.Application.UI.PopupLayout
{
  public interface IMainWindowPopupWindowContext
  {
    PopupWindowContextSource Source { get; }
  }
}
