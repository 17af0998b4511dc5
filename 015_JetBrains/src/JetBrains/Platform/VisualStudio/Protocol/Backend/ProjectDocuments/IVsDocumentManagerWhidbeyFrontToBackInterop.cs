/*
 * Declares a solution-level RPC contract with a signal for text-buffer data changes and
 * asynchronous calls that synchronize a document or its dependent files, or reset its operations
 * handler.
 */
using System.Threading.Tasks;
using JetBrains.DocumentModel;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectDocuments
{
  [RdRpc]
  [BackendSolutionComponentInterface]
  public interface IVsDocumentManagerWhidbeyFrontToBackInterop
  {
    USignal<bool> OnTextBufferDataChanged { get; }

    Task SynchronizeDocumentAsync(RunningDocumentId documentId, bool reconcile);

    Task SynchronizeDependentFilesAsync(RunningDocumentId documentId);

    Task ResetDocumentOperationsHandlerAsync(RunningDocumentId documentId, bool synchronizeText);
  }
}
