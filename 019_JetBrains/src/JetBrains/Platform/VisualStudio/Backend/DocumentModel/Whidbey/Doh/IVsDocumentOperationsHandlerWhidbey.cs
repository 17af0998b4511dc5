// The store of a Visual Studio document's text in the IDE's text buffer, as the backend's document and the IDE's
// callbacks use it.
using System.Collections.Generic;
using JetBrains.Application.Changes;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh
{
  public interface IVsDocumentOperationsHandlerWhidbey : IDocumentOperationsHandler
  {
    void InvokeOnChangeStreamText(int oldrangeStartOffset, int oldrangeLength, string textNew, TextModificationSide notSpecified, ModificationStamp stampNew,
      string commandName);

    void SynchronizeDocument(bool reconcile);

    void MarkReconciledWithExternalVersion(string onlyIfTextOnDiskEquals);

    void CommitFileSystemTrackerChanges();

    int GetBufferLength();

    string GetDocumentText();

    string GetDocumentText(TextRange range);

    void RegisterTextBufferChangingValue(bool b);

    void QueueSaveOnMapping();

    void ExecutePendingSave();

    void SynchronizeTextFromTransitional(VsDocumentWhidbey document, TransitionalDocumentOperationsHandler transitionalDoh,
      IEnumerable<DocumentChange> changes, string moniker);
  }
}
