// Stand-in for the IDE's UI application's popup context of its main window (a host, not rebuilt): the application's own,
// else the shell's.
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;

namespace JetBrains.UI.Application
{
  public static class UIApplicationPopupsEx
  {
    extension(IUIApplication application)
    {
      public IMainWindowPopupWindowContext MainWindowPopupWindowContext =>
        application as IMainWindowPopupWindowContext ?? JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<IMainWindowPopupWindowContext>();
    }
  }
}
