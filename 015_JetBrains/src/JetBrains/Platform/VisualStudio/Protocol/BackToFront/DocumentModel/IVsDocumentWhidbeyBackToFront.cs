/*
 * Declares two back-to-front calls for a running document: ending its Vsdoh lifetime, and checking
 * against a text length that it is in sync with Visual Studio.
 */
using JetBrains.DocumentModel;

namespace JetBrains.Platform.VisualStudio.Protocol.BackToFront.DocumentModel
{
  public interface IVsDocumentWhidbeyBackToFront
  {
    void TerminateVsdohLifetime(RunningDocumentId documentId);
    bool IsInSyncWithVs(RunningDocumentId documentId, int textLength);
  }
}
