/*
 * Two per-document calls: ending the VSDOH lifetime, and checking sync with Visual Studio against
 * a given text length.
 */
using JetBrains.DocumentModel;

namespace Platform.VisualStudio.Protocol.BackToFront.DocumentModel
{
  public interface IVsDocumentWhidbeyBackToFront
  {
    void TerminateVsdohLifetime(RunningDocumentId documentId);

    bool IsInSyncWithVs(RunningDocumentId documentId, int textLength);
  }
}
