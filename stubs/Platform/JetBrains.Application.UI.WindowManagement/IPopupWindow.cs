// Stand-in for the IDE's popup window (a host, not rebuilt).
namespace JetBrains.Application.UI.WindowManagement
{
  public interface IPopupWindow
  {
  }
}
