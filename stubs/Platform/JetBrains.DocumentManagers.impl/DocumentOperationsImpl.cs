// Stand-in for the platform's operations of documents on their files: a document saved writes its text to its file (in
// its encoding) and is told to AfterDocumentSaved; synchronized, it takes its file's text as a change from its store;
// syncs are held back while a pause lasts. A derived class lets the IDE save the documents that its editors hold.
using System.IO;
using System.Linq;
using System.Text;
using JetBrains.Application.changes;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Util.DataFlow;

namespace JetBrains.DocumentManagers.impl
{
  public class DocumentOperationsImpl : IDocumentStorageHelpers
  {
    private readonly RunningDocuments myRunningDocuments;
    private readonly Reasons<string> mySyncPauses;

    /// <summary>The solution, change manager and file system tracker are for reading only.</summary>
    public DocumentOperationsImpl(Lifetime lifetime, ISolution solution, IShellLocks locks, ChangeManager changeManager,
      DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage, IFileSystemTracker fileSystemTracker, RunningDocuments runningDocuments)
    {
      Locks = locks;
      DocumentToProjectFileMappingStorage = documentToProjectFileMappingStorage;
      myRunningDocuments = runningDocuments;
      mySyncPauses = new Reasons<string>(lifetime, "DocumentOperationsImpl.SyncPauses", null);
    }

    protected IShellLocks Locks { get; }

    protected DocumentToProjectFileMappingStorage DocumentToProjectFileMappingStorage { get; }

    public ISignal<DocumentSavedEventArgs> AfterDocumentSaved { get; } = new Signal<DocumentSavedEventArgs>("DocumentOperationsImpl.AfterDocumentSaved");

    public ISignal<UnknownDocumentSavedEventArgs> AfterUnknownDocumentSaved { get; } =
      new Signal<UnknownDocumentSavedEventArgs>("DocumentOperationsImpl.AfterUnknownDocumentSaved");

    /// <summary>Documents are not synchronized with their files while the lifetime lasts.</summary>
    public void PauseSyncDocuments(Lifetime lifetime, string reason) => mySyncPauses.AddReason(lifetime, reason);

    public virtual void SaveDocument(IDocument document) => SaveDocumentInternal(document);

    /// <summary>Writes the document's text to its file; a document of no file is not saved.</summary>
    protected void SaveDocumentInternal(IDocument document)
    {
      var path = FileOf(document);
      if (path == null)
        return;
      File.WriteAllText(path.FullPath, document.GetText(), document.Encoding ?? new UTF8Encoding(false));
      AfterDocumentSaved.Fire(new DocumentSavedEventArgs(document));
    }

    /// <summary>A document changed by a transaction is saved, unless the editor that holds it open will (when not forced).</summary>
    public virtual void SaveDocumentAfterModification(IDocument document, bool forceSaveOpenDocuments)
    {
      var path = FileOf(document);
      if (path != null && (forceSaveOpenDocuments || !IsDocumentWithCorrespondingPathOpenInTheEditorAndWillBeHandledByTheEditor(path)))
        SaveDocument(document);
    }

    public virtual void SynchronizeDocumentContentsWithStorage(IDocument document, VirtualFileSystemPath documentPath) =>
      SynchronizeDocumentContentsWithDiskFile(document, documentPath);

    public void SynchronizeDocumentContentsWithDiskFile(IDocument document, VirtualFileSystemPath path)
    {
      if (!mySyncPauses.AreEmpty.Value || path == null || !File.Exists(path.FullPath))
        return;
      var text = File.ReadAllText(path.FullPath);
      if (text == document.GetText())
        return;
      if (document is DocumentBase documentBase)
        documentBase.HandleExternalChange(new DocumentChange(document, 0, document.GetTextLength(), text, document.LastModificationStamp));
      else
        document.SetText(text);
    }

    /// <summary>Where the file holds the text given, its project file holds the version in memory.</summary>
    public void MarkReconciledWithExternalVersion(IDocument document, string onlyIfTextOnDiskEquals)
    {
      var path = FileOf(document);
      if (path != null && File.Exists(path.FullPath) && File.ReadAllText(path.FullPath) == onlyIfTextOnDiskEquals)
        DocumentToProjectFileMappingStorage.TryGetProjectFile(document)?.MarkReconciledWithInMemoryVersion();
    }

    public void CommitFileSystemTrackerChanges(IDocument document) => SynchronizeDocumentContentsWithDiskFile(document, FileOf(document));

    /// <summary>Whether an editor holds the file open and saves it itself; none does here.</summary>
    protected virtual bool IsDocumentWithCorrespondingPathOpenInTheEditorAndWillBeHandledByTheEditor(VirtualFileSystemPath documentPath) => false;

    /// <summary>Whether a running document is of the file.</summary>
    protected bool IsDocumentWithCorrespondingPathOpenInTheEditor(VirtualFileSystemPath documentPath) =>
      myRunningDocuments.DocumentsWithIds.Any(pair => Equals(FileOf(pair.Document), documentPath));

    /// <summary>The stand-ins run no transactions of documents, so none is open.</summary>
    protected void AssertNoDocumentTransaction(IDocument document)
    {
    }

    private VirtualFileSystemPath FileOf(IDocument document) =>
      (VirtualFileSystemPath) DocumentToProjectFileMappingStorage.TryGetProjectFile(document)?.Location ?? document.TryGetFilePath();
  }
}
