/*
 * Serves the frontend's requests about running documents of type VsDocumentWhidbey and keeps those
 * documents in step with project model changes. Each request looks the document up by its
 * RunningDocumentId inside a read lock queued on the component lifetime, then does the document
 * work under a write lock taken from within that read lock. A change-manager subscription tells
 * the documents of moved project files their new location and fires OnTextBufferDataChanged at
 * most once per change batch. Documents are released when their project file mapping is removed
 * explicitly, and every mapped document is released when the lifetime ends.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.changes;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.Rd;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments
{
  [RdExt, SolutionComponent(InstantiationEx.LegacyDefault)]
  public class VsDocumentManagerWhidbeyBackend : RdExtReflectionBindableBase, IVsDocumentManagerWhidbeyFrontToBackInterop
  {
    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly IShellLocks myLocks;
    [NotNull] private readonly DocumentManager myDocumentManager;
    [NotNull] private readonly IRunningDocuments myRunningDocuments;

    public USignal<bool> OnTextBufferDataChanged { get; }

    public VsDocumentManagerWhidbeyBackend(Lifetime lifetime, RdShell rd, ChangeManager changeManager, ISolution solution, IShellLocks locks, DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage, DocumentManager documentManager, IRunningDocuments runningDocuments)
    {
      // Binds this Rd extension to the shell protocol for the component lifetime, so the frontend
      // can call the interop methods below.
      rd.InitBind(this, lifetime);
      myLifetime = lifetime;
      myLocks = locks;
      myDocumentManager = documentManager;
      myRunningDocuments = runningDocuments;
      // Sets up both release paths before the change subscription is made; both live as long as
      // the lifetime.
      Init_DisposeOfDocumentOnRemove(lifetime, solution, documentToProjectFileMappingStorage);

      changeManager.Changed.Advise(lifetime, args =>
      {
        var change = args.ChangeMap.GetChange<ProjectModelChange>(solution);
        // Batches with no project model change for this solution are skipped, and so are those
        // caused by closing the solution.
        if (change == null || change.IsClosingSolution)
          return;

        // The flag gathers results across all visited deltas, so the signal fires at most once per
        // batch: three moved files with documents still give a single Fire(true).
        var doFireOnTextBufferDataChanged = false;
        change.VisitItemDeltasRecursively(projectItemDelta =>
        {
          var projectFile = projectItemDelta.ProjectItem as IProjectFile;
          if (projectFile != null)
          {
            if (projectItemDelta.IsMovedIn || projectItemDelta.IsMovedOut)
            {
              // Only files still valid in the model are handled; a moved item that is no longer
              // valid is left alone.
              if (projectFile.IsValid())
              {
                // Only documents already mapped to the file and of type VsDocumentWhidbey are told
                // of the move; other document kinds are ignored.
                var doc = documentToProjectFileMappingStorage.TryGetDocument(projectFile) as VsDocumentWhidbey;
                if (doc != null)
                {
                  doc.OnFileMoved(projectFile.Location);
                  doFireOnTextBufferDataChanged = true;
                }
              }
            }
          }
        });
        if (doFireOnTextBufferDataChanged)
          OnTextBufferDataChanged.Fire(true);
      });
    }

    /// <summary>
    /// The returned task completes once the queued read-lock work has run; an unknown id or a
    /// non-Whidbey document makes it a no-op.
    /// </summary>
    public Task SynchronizeDocumentAsync(RunningDocumentId documentId, bool reconcile)
    {
      return myLocks.ExecuteOrQueueReadLockAsync(myLifetime, "SynchronizeDocumentAsync", () =>
      {
        var doc = myRunningDocuments.TryFindRunningDocument(documentId);
        var vsDocument = doc as VsDocumentWhidbey;
        if (vsDocument != null)
          myLocks.ExecuteWithWriteLock(() => { vsDocument.SynchronizeDocument(reconcile); });

        // The value is unused; it only fits the function-returning overload of the lock helper.
        return 0;
      });
    }

    /// <summary>
    /// For a running document with a valid project file, resynchronizes each valid dependent file
    /// with reconcile set to true, taking a separate write lock per dependent file.
    /// </summary>
    public Task SynchronizeDependentFilesAsync(RunningDocumentId documentId)
    {
      return myLocks.ExecuteOrQueueReadLockAsync(myLifetime, "SynchronizeDocumentAsync",() =>
      {
        var document = myRunningDocuments.TryFindRunningDocument(documentId);
        if (document != null)
        {
          var projectFile = myDocumentManager.TryGetProjectFile(document);
          if (projectFile != null && projectFile.IsValid())
          {
            projectFile.GetDependentFiles().Where(dfile => dfile.IsValid()).ForEach(dfile =>
            {
              myLocks.ExecuteWithWriteLock(() =>
              {
                // GetOrCreateDocument also creates documents for dependent files that are not
                // loaded yet; the direct cast expects every such document to be a
                // VsDocumentWhidbey.
                var dependentDocument = (VsDocumentWhidbey)myDocumentManager.GetOrCreateDocument(dfile);
                dependentDocument.SynchronizeDocument(true);
              });
            });
          }
        }

        return 0;
      });
    }

    public Task ResetDocumentOperationsHandlerAsync(RunningDocumentId documentId, bool synchronizeText)
    {
      // An invalid id finishes at once with nothing reset.
      if (documentId.IsInvalid())
        return Task.CompletedTask;

      Action performReset = () =>
      {
        // A null result means no running document has this id; unlike the as-casts above, this
        // direct cast expects any found document to be a VsDocumentWhidbey.
        var vsDocument = (VsDocumentWhidbey)myRunningDocuments.TryFindRunningDocument(documentId);
        if (vsDocument != null)
        {
          var path = vsDocument.TryGetFilePath();
          vsDocument.ResetDocumentOperationsHandler(path,synchronizeText);
        }
      };

      // While the reentrancy guard is executing, the reset runs synchronously under a read lock
      // and an already completed task is returned; otherwise it is queued below.
      if (myLocks.ReentrancyGuard.IsExecuting)
      {
        myLocks.ExecuteWithReadLock(performReset);
        return Task.CompletedTask;
      }

      return myLocks.ExecuteOrQueueReadLockAsync(myLifetime, "SynchronizeDocumentAsync", () =>
      {
        performReset();
        return 0;
      });
    }

    /// <summary>
    /// Wires both ways a mapped document gets released: an explicit removal signal and the end of
    /// the lifetime.
    /// </summary>
    private void Init_DisposeOfDocumentOnRemove(Lifetime lifetime, ISolution solution, DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage)
    {
      Action<IDocument, VirtualFileSystemPath> fDisposeDocOnRemove = (IDocument doc, VirtualFileSystemPath oldPath) =>
      {
        (doc as VsDocumentWhidbey).WithNotNull(vsdoc => { vsdoc.Release(oldPath); });
      };

      // Explicit project file removal (means: item was removed from project or project was closed/unloaded)
      documentToProjectFileMappingStorage.RemovedExplicitly.Advise(lifetime, tuple =>
      {
        // Item2 is the removed document and Item3 its old path; a null old path is replaced by an
        // empty solution-context path.
        fDisposeDocOnRemove(tuple.Item2, tuple.Item3 ?? VirtualFileSystemPath.GetEmptyPathFor(InteractionContext.SolutionContext));
      });

      // Closing of solutionis. E.g. documents are auto mapped and never explicitly mapped yet
      lifetime.AddAction(() =>
      {
        // Runs at lifetime end and releases every document still in the mapping storage, including
        // ones that were auto mapped and never removed explicitly.
        documentToProjectFileMappingStorage.GetAllDocuments().ForEach(document => { fDisposeDocOnRemove(document, VirtualFileSystemPath.GetEmptyPathFor(InteractionContext.SolutionContext)); });
      });
    }
  }
}
