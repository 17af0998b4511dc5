/*
 * Declares front-to-back calls that manage the link between a running document and a Visual Studio
 * text buffer. They set a pending or Vsdoh handler, register an attach or early binding, end the
 * buffer, and expose read-only lock requests.
 */
using JetBrains.DataFlow;
using JetBrains.DocumentModel;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.DocumentModel
{
  public interface IVsDocumentWhidbeyFrontToBack
  {
    bool ShouldSetPendingHandler(RunningDocumentId documentId);
    void SetVsdohHandler(RunningDocumentId documentId);
    void RegisterAttachToVsTextBuffer(RunningDocumentId documentId, bool isEarlyBound);
    void TerminateVsTextBuffer(RunningDocumentId documentId);
    /// <summary>
    /// Read-only lock requests come back as an ICollectionEvents of plain objects, so callers can
    /// watch the collection rather than read a snapshot.
    /// </summary>
    ICollectionEvents<object> GetReadOnlyLockRequests(RunningDocumentId documentId);
    void RegisterEarlyBound(RunningDocumentId documentId, bool isEarlyBound);
  }
}
