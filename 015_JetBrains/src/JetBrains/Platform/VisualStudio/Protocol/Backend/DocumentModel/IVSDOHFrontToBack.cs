/*
 * Declares a shell-level RPC contract of per-document text operations keyed by running-document
 * id: streaming a change, synchronizing, marking reconciled, committing tracker changes, and
 * reading buffer length or text.
 */
using JetBrains.Application.Changes;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel
{
  [RdRpc]
  [BackendShellComponentInterface]
  public interface IVSDOHFrontToBack
  {
    /// <summary>
    /// The change is given as the replaced old range, a start offset plus a length, together with
    /// the new text, the modification side, the new stamp and a command name.
    /// </summary>
    void InvokeOnChangeStreamText(RunningDocumentId documentId, int oldrangeStartOffset, int oldrangeLength,
      string textNew, TextModificationSide notSpecified, ModificationStamp stampNew, string commandName);

    void SynchronizeDocument(RunningDocumentId documentId, bool b);

    void MarkReconciledWithExternalVersion(RunningDocumentId documentId, string onlyIfTextOnDiskEquals);

    void CommitFileSystemTrackerChanges(RunningDocumentId documentId);

    int GetBufferLength(RunningDocumentId documentId);

    string GetDocumentText(RunningDocumentId documentId);

    void RegisterTextBufferChangingValue(RunningDocumentId documentId, bool b);

  }
}
