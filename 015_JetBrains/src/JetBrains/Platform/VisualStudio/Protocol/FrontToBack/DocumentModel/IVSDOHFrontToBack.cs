/*
 * Declares the calls the front end makes on the back end for one running document. They push a
 * text change, synchronize the document, mark it reconciled, commit file system tracker changes,
 * read its length or text, and register that its buffer is changing.
 */
using JetBrains.DocumentModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.DocumentModel
{
#pragma warning disable 67
  public interface IVSDOHFrontToBack
  {
    /// <summary>
    /// The change gives the old range as a start offset and length, then the new text, a
    /// modification side and the new stamp.
    /// </summary>
    void InvokeOnChangeStreamText(RunningDocumentId documentId, int oldrangeStartOffset, int oldrangeLength,
      string textNew, TextModificationSide notSpecified, int stampNew);

    void SynchronizeDocument(RunningDocumentId documentId, bool b);
    void MarkReconciledWithExternalVersion(RunningDocumentId documentId, string o);
    void CommitFileSystemTrackerChanges(RunningDocumentId documentId);
    int GetBufferLength(RunningDocumentId documentId);
    string GetDocumentText(RunningDocumentId documentId);
    /// <summary>
    /// This overload returns only the text within range, while the other returns the whole
    /// document.
    /// </summary>
    string GetDocumentText(RunningDocumentId documentId, TextRange range);
    void RegisterTextBufferChangingValue(RunningDocumentId documentId, bool b);
  }
}
