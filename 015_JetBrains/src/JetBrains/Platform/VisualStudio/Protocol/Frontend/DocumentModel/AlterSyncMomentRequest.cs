/*
 * An immutable request that pairs a document id with a modification stamp and an alter revision
 * id. ToString prints all three for logging.
 */
using JetBrains.Application.Alter;
using JetBrains.Application.Changes;
using JetBrains.Application.ComponentModel;
using JetBrains.DocumentModel;
using JetBrains.Rd.Reflection;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel
{
  [RdType]
  public class AlterSyncMomentRequest : IAlterRequest
  {
    /// <summary>
    /// All three values are stored as given, with no checks.
    /// </summary>
    public AlterSyncMomentRequest(RunningDocumentId documentId, ModificationStamp stamp, AlterRevisionId revisionId)
    {
      DocumentId = documentId;
      Stamp = stamp;
      RevisionId = revisionId;
    }

    public RunningDocumentId DocumentId { get; }
    public ModificationStamp Stamp { get; }
    public AlterRevisionId RevisionId { get; }

    public override string ToString() => $"SyncM: DocId: {DocumentId}, stamp: {Stamp}, revisionId: {RevisionId}";
  }
}
