/*
 * Per-document calls for attaching to and terminating a VS text buffer and registering early
 * binding. They also decide on and set the VSDOH handler, and expose read-only lock requests as
 * collection events.
 */
using JetBrains.DataFlow;
using JetBrains.DocumentModel;

namespace Platform.VisualStudio.Protocol.FrontToBack.DocumentModel
{
  public interface IVsDocumentWhidbeyFrontToBack
  {
    bool ShouldSetPendingHandler(RunningDocumentId documentId);
    void SetVsdohHandler(RunningDocumentId documentId);
    void RegisterAttachToVsTextBuffer(RunningDocumentId documentId, bool isEarlyBound);
    void TerminateVsTextBuffer(RunningDocumentId documentId);
    ICollectionEvents<object> GetReadOnlyLockRequests(RunningDocumentId documentId);
    void RegisterEarlyBound(RunningDocumentId documentId, bool isEarlyBound);
  }
}
