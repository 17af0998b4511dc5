// Stand-in for the platform's disposal of a popup window: it is hidden and closed.
namespace JetBrains.Application.UI.WindowManagement
{
  public static class PopupWindowDisposeEx
  {
    public static void Dispose(this IPopupWindow window) => window.HideWindow();
  }
}
