// Stand-in for the platform's mutex of popups: of the popups that share one, one is shown at a time.
namespace JetBrains.Application.UI.WindowManagement
{
  public sealed class PopupWindowMutex
  {
  }
}
