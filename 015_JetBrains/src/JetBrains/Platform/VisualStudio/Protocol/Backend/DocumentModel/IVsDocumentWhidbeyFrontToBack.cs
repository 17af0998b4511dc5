/*
 * Declares the handler kinds a document can use and a shell-level RPC contract for document
 * lifecycle. The contract exposes the set of running documents and a map of read-only lock
 * requests. Its per-document calls query or switch the operation handler, attach or end the text
 * buffer, follow moves and releases, synchronize, and read the moniker or text.
 */
using JetBrains.Annotations;
using JetBrains.Application.Changes;
using JetBrains.Collections.Viewable;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel
{
  /// <summary>
  /// Handler kinds a document can have; returned by GetDocumentOperationHandlerType and passed to
  /// SetDocumentOperationHandlerAsync.
  /// </summary>
  public enum DocumentOperationHandlerType
  {
    FileSystem,
    VisualStudio,
    Transitional,
    Text
  }

  [RdRpc]
  [BackendShellComponentInterface]
  public interface IVsDocumentWhidbeyFrontToBack
  {
    IViewableSet<RunningDocumentId> RunningDocuments { get; }
    RdMap<RunningDocumentId, bool> ReadOnlyLockRequests { get; }

    ModificationStamp GetDocumentLastModificationStamp(RunningDocumentId runningDocumentId);

    bool ShouldSetPendingHandler(RunningDocumentId documentId);

    DocumentOperationHandlerType GetDocumentOperationHandlerType(RunningDocumentId documentId);

    /// <summary>
    /// Switching the handler runs asynchronously, and synchronizeText chooses whether text is
    /// synchronized as part of the switch.
    /// </summary>
    System.Threading.Tasks.Task SetDocumentOperationHandlerAsync(RunningDocumentId documentId,
      DocumentOperationHandlerType handlerType, bool synchronizeText);

    void RegisterAttachToVsTextBuffer(RunningDocumentId documentId, bool isEarlyBound);

    void TerminateVsTextBuffer(RunningDocumentId documentId);

    void RegisterEarlyBound(RunningDocumentId documentId, bool isEarlyBound);

    void OnFileMoved(RunningDocumentId documentId, VirtualFileSystemPath projectFileLocation);

    /// <summary>
    /// The old path is optional and may be null, as its annotation marks.
    /// </summary>
    void Release(RunningDocumentId documentId, [CanBeNull] VirtualFileSystemPath oldPath);

    void SynchronizeDocument(RunningDocumentId documentId, bool reconcile);

    string GetMoniker(RunningDocumentId documentId);

    string GetText(RunningDocumentId documentId);

    void StartExpectCallbacksFromUnderlyingStore(RunningDocumentId documentId);

    void StopExpectCallbacksFromUnderlyingStore(RunningDocumentId documentId);
  }
}
