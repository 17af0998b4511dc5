/*
 * Declares a shell-level RPC contract that exposes one signal carrying running-document ids
 * reported as unbound.
 */
using JetBrains.DocumentModel;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel
{
  [RdRpc]
  [BackendShellComponentInterface]
  public interface IRunningDocumentsFrontToBackInterop
  {
    USignal<RunningDocumentId> UnboundDocumentId { get; }
  }
}
