/*
 * Per-document calls keyed by RunningDocumentId. They push a stream text change given as old
 * start, old length, new text, side and new stamp. They also toggle the synchronization and
 * buffer-changing flags, record a reconciled external version, commit file-system tracker changes,
 * and read the buffer length or the text, either whole or by range.
 */
using JetBrains.DocumentModel;
using JetBrains.Util;

namespace Platform.VisualStudio.Protocol.FrontToBack.DocumentModel
{
  public interface IVSDOHFrontToBack
  {
    void InvokeOnChangeStreamText(RunningDocumentId documentId, int oldrangeStartOffset, int oldrangeLength, string textNew, TextModificationSide notSpecified, int stampNew);
    void SynchronizeDocument(RunningDocumentId documentId, bool value);
    void MarkReconciledWithExternalVersion(RunningDocumentId documentId, string version);
    void CommitFileSystemTrackerChanges(RunningDocumentId documentId);
    int GetBufferLength(RunningDocumentId documentId);
    string GetDocumentText(RunningDocumentId documentId);
    string GetDocumentText(RunningDocumentId documentId, TextRange range);
    void RegisterTextBufferChangingValue(RunningDocumentId documentId, bool value);
  }
}
