/*
 * Declares one parameterless void call, ShowControlPanelView, at shell scope.
 */
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.UI.WindowManagement
{
  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IHackFixWindowFrameGenericPaneHwndDestroy
  {
    void ShowControlPanelView();
  }
}
