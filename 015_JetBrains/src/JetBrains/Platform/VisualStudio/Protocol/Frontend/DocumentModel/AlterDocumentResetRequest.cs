/*
 * A request that replaces a document's whole text. It records which side is preferred, the
 * document id, and an optional collection of AlterDocumentRequest changes to rewind.
 */
using System.Collections.Generic;
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
using JetBrains.DocumentModel;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel
{
  [RdType]
  public class AlterDocumentResetRequest : IAlterRequest, IAlterRequestNeedWriteLockMarker
  {
    public bool PreferBackend { get; }
    public string Text { get; }
    public IReadOnlyCollection<AlterDocumentRequest> RewindChanges { get; }
    public RunningDocumentId DocumentId { get; }

    public AlterDocumentResetRequest(string text, bool preferBackend, RunningDocumentId documentId, IReadOnlyCollection<AlterDocumentRequest> rewindChanges = null)
    {
      PreferBackend = preferBackend;
      Text = text;
      DocumentId = documentId;
      // Stored as given, so RewindChanges is null when the caller omits it.
      RewindChanges = rewindChanges;
    }

    public override string ToString() => $"Reset Document: Text: {AlterDocumentRequestEx.DumpDocumentText(Text)}, Length: {Text.Length}, DOCID: {DocumentId.Id}, Preferred: {(PreferBackend ? "backend" : "frontend")}";
  }
}
