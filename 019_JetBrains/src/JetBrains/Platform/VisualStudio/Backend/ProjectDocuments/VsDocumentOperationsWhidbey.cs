/*
 * Implements document saving and synchronization for backend documents of type VsDocumentWhidbey,
 * deferring to DocumentOperationsImpl for other documents. A save first asks the frontend through
 * the back-to-front interop; if the frontend does not save, an early-bound document queues its
 * save until mapping, a transitional handler is flagged to save on binding, and otherwise the base
 * save runs. After a modification, the base save runs only when no shared-project copy of the
 * document is open, and open copies are saved only when forced. OnProjectFileSavedAsync, reached
 * from the frontend through the front-to-back interop, marks the project file reconciled and
 * raises the matching saved event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.changes;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.impl;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments
{
  [SolutionComponent(InstantiationEx.LegacyDefault)]
  public class VsDocumentOperationsWhidbey : DocumentOperationsImpl
  {
    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly IVsDocumentOperationsWhidbeyBackToFrontInterop myVSDocumentOperationsWhidbeyBackToFrontInterop;
    [NotNull] private readonly BackendProjectModelLocator myBackendProjectModelLocator;

    public VsDocumentOperationsWhidbey(Lifetime lifetime,
      ISolution solution,
      IShellLocks locks,
      ChangeManager changeManager,
      DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage,
      IFileSystemTracker fileSystemTracker,
      IVsDocumentOperationsWhidbeyBackToFrontInterop vsDocumentOperationsWhidbeyBackToFrontInterop,
      BackendProjectModelLocator backendProjectModelLocator,
      RunningDocuments runningDocuments)
      : base(lifetime, solution, locks, changeManager, documentToProjectFileMappingStorage, fileSystemTracker, runningDocuments)
    {
      myLifetime = lifetime;
      myVSDocumentOperationsWhidbeyBackToFrontInterop = vsDocumentOperationsWhidbeyBackToFrontInterop;
      myBackendProjectModelLocator = backendProjectModelLocator;
    }

    /// <summary>
    /// Here any document open in the editor counts as handled by the editor.
    /// </summary>
    protected override bool IsDocumentWithCorrespondingPathOpenInTheEditorAndWillBeHandledByTheEditor(VirtualFileSystemPath documentPath)
    {
      return IsDocumentWithCorrespondingPathOpenInTheEditor(documentPath);
    }

    public override void SaveDocument(IDocument document)
    {
      // Saving must not happen inside an open document transaction.
      AssertNoDocumentTransaction(document);

      var vsDoc = document as VsDocumentWhidbey;
      if (vsDoc != null)
        SaveDocumentWhidbey(vsDoc);
      else
        base.SaveDocumentInternal(document);
    }

    private void SaveDocumentWhidbey(VsDocumentWhidbey vsDocument)
    {
      // Local handling runs only when the frontend reports it did not save.
      if (!TrySaveDocumentWhidbeyViaFront(vsDocument))
        SaveNotYetBoundDocumentWhidbey(vsDocument);
    }

    /// <summary>
    /// Overridable hook; returns the frontend's answer, where false means the document was not
    /// saved there.
    /// </summary>
    protected virtual bool TrySaveDocumentWhidbeyViaFront(VsDocumentWhidbey vsDocument)
    {
      return myVSDocumentOperationsWhidbeyBackToFrontInterop.TrySaveDocument(vsDocument.DocumentId);
    }

    private void SaveNotYetBoundDocumentWhidbey(VsDocumentWhidbey vsDocument)
    {
      // Executed on early bound document with document handler not yet initialized (we only know file)
      if (vsDocument.IsEarlyBound)
      {
        // An early-bound document with a Whidbey handler defers the save until it is mapped; with
        // any other handler it falls through to the fallback below.
        var vsDocumentWhidbeyDocumentOperationsHandler = vsDocument.GetDocumentOperationsHandler() as IVsDocumentOperationsHandlerWhidbey;
        if (vsDocumentWhidbeyDocumentOperationsHandler != null)
        {
          vsDocumentWhidbeyDocumentOperationsHandler.QueueSaveOnMapping();
          return;
        }
      }

      // BEGIN FALL BACK HANDLING! Attention, for non-early bound document ==> should never be executed
      var tdoh = vsDocument.GetDocumentOperationsHandler() as TransitionalDocumentOperationsHandler;
      // A transitional handler is flagged to save once binding completes, instead of being saved
      // now.
      if (tdoh != null)
        tdoh.DoSaveOnBinding = true;
      else
      {
        //Handle late-mapped Whidbey documents.
        base.SaveDocumentInternal(vsDocument);
      }
      // END FALL BACK
    }

    public override void SynchronizeDocumentContentsWithStorage(IDocument document, VirtualFileSystemPath documentPath)
    {
      var vsDocument = document as VsDocumentWhidbey;
      if (vsDocument != null)
        vsDocument.SynchronizeDocument(true);
      else
        base.SynchronizeDocumentContentsWithStorage(document, documentPath);
    }

    public override void SaveDocumentAfterModification(IDocument document, bool forceSaveOpenDocuments)
    {
      AssertNoDocumentTransaction(document);

      // Yields the documents of all shared project files that have one, or just this document when
      // it has no project file.
      var documents = GetShareDocuments(document);

      // With no shared copy open, the file is saved through the base implementation.
      if (!documents.Any(IsDocumentOpened))
      {
        using (new LogCookie("SaveDocumentAfterModification"))
        {
          base.SaveDocumentAfterModification(document, forceSaveOpenDocuments);
        }
        return;
      }

      // When a copy is open the editor owns the text, so only forced saves go through, queued
      // under a read lock.
      if (forceSaveOpenDocuments)
      {
        Locks.ExecuteOrQueueReadLockEx("Force save document", () => { SaveDocument(document); });
      }
    }

    private IEnumerable<IDocument> GetShareDocuments(IDocument document)
    {
      var projectFile = DocumentToProjectFileMappingStorage.TryGetProjectFile(document);
      if (projectFile == null)
      {
        yield return document;
      }
      else
      {
        foreach (var shareFile in projectFile.GetSharedProjectFiles())
        {
          var doc = DocumentToProjectFileMappingStorage.TryGetDocument(shareFile);
          if (doc != null)
            yield return doc;
        }
      }
    }

    /// <summary>
    /// A document counts as open when it has a transitional handler, or is early bound with a
    /// Whidbey handler; in all other cases the frontend decides, and non-Whidbey documents never
    /// count.
    /// </summary>
    private bool IsDocumentOpened(IDocument document)
    {
      var vsDocumentWhidbey = document as VsDocumentWhidbey;
      if (vsDocumentWhidbey == null)
        return false;

      var handler = vsDocumentWhidbey.GetDocumentOperationsHandler();
      if (handler is TransitionalDocumentOperationsHandler)
        return true;

      if (handler is IVsDocumentOperationsHandlerWhidbey && vsDocumentWhidbey.IsEarlyBound)
        return true;

      return myVSDocumentOperationsWhidbeyBackToFrontInterop.IsDocumentOpened(vsDocumentWhidbey.DocumentId);
    }

    public Task OnProjectFileSavedAsync(IProjectFileSearchDescriptor projectFileSearchDescriptor)
    {
      // Waits for the read lock to become available, checking with a 1 millisecond interval, for
      // as long as the lifetime lasts.
      return Locks.ExecuteOrQueueWithReadLockWhenReadLockAvailable(myLifetime, "OnProjectFileSavedAsync", TimeSpan.FromMilliseconds(1), () =>
      {
        var projectFile = myBackendProjectModelLocator.TryFindProjectFile(projectFileSearchDescriptor);
        if (projectFile != null)
        {
          Locks.ExecuteWithWriteLock(() =>
          {
            // Marks the on-disk file as matching the in-memory version before the saved event
            // fires, all under one write lock.
            projectFile.MarkReconciledWithInMemoryVersion();
            var document = DocumentToProjectFileMappingStorage.TryGetDocument(projectFile);
            if (document != null)
            {
              AfterDocumentSaved.Fire(new DocumentSavedEventArgs(document));
            }
            else
            {
              // The project file exists but has no document, so only its location is reported.
              AfterUnknownDocumentSaved.Fire(new UnknownDocumentSavedEventArgs(projectFileSearchDescriptor.Location));
            }
          });
        }
        else
        {
          // No project file matches the descriptor, so the save is reported by location alone.
          AfterUnknownDocumentSaved.Fire(new UnknownDocumentSavedEventArgs(projectFileSearchDescriptor.Location));
        }
      });
    }
  }
}
