/*
 * Declares a shell-level RPC contract for undo coordination: a flag showing whether a long-living
 * unit is open, a close-request signal, and a notification of backend undo actions by unit id.
 */
using JetBrains.Collections.Viewable;
using JetBrains.Core;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel
{
  [RdRpc]
  [BackendShellComponentInterface]
  public interface IUndoManagerFrontToBackInterop
  {
    IViewableProperty<bool> IsLongLivingUnitOpen { get; }
    ISignal<Unit> OnLongLivingCloseRequest { get; }
    void OnBackendUndoActionExecution(int unitId, bool undo);
  }
}
