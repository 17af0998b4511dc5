// Stand-in for the IDE's popup window (a host, not rebuilt).
namespace JetBrains.Application.UI.WindowManagement
{
  public interface IPopupWindow
  {
    void ShowWindow();

    /// <summary>Hides and closes it.</summary>
    void HideWindow();

    event System.EventHandler Closed;
  }
}
