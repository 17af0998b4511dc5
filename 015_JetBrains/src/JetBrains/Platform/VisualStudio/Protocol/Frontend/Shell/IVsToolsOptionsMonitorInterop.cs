/*
 * Raises two boolean signals to subscribers: one when options might have changed, and one when the
 * options dialog has closed.
 */
using JetBrains.Collections.Viewable;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell
{
  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IVsToolsOptionsMonitorInterop
  {
    ISignal<bool> VsOptionsMightHaveChanged { get; }
    ISignal<bool> VsOptionsDialogHaveBeenClosed { get; }
  }
}
