/*
 * Exposes running VsDocumentWhidbey documents to the frontend over Rd. It mirrors the set of
 * running document ids and the ids whose documents have pending read-only lock requests. Calls
 * keyed by RunningDocumentId look the document up under the shell read lock and delegate to it.
 * Entries in both mirrored collections are tied to each document's lifetime, so they vanish when
 * the document stops running. It also keeps a per-document count of callback expectations, with a
 * lifetime handed to the document that lasts while the count is above zero.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Application;
using JetBrains.Application.Changes;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Rd;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  [RdExt]
  public class VsDocumentWhidbeyFrontToBack : RdExtReflectionBindableBase, IVsDocumentWhidbeyFrontToBack
  {
    private readonly Lifetime myLifetime;
    private readonly IRunningDocuments myRunningDocuments;
    private readonly IShellLocks myLocks;

    public VsDocumentWhidbeyFrontToBack(Lifetime lifetime, IRunningDocuments runningDocuments, IShellLocks locks, RdShell rdShell)
    {
      myLifetime = lifetime;
      myRunningDocuments = runningDocuments;
      myLocks = locks;
      // Binds this extension's Rd members for the component's lifetime before the view below
      // starts filling them.
      rdShell.InitBind(this, lifetime);
      // The callback runs for every current and future document/id pair, with a lifetime that ends
      // when that pair leaves the running documents.
      runningDocuments.DocumentsWithIds.View(lifetime, (documentLifetime, pair) =>
      {
        var (document, documentId) = pair;
        // AddLifetimed removes the id again when documentLifetime ends.
        RunningDocuments.AddLifetimed(documentLifetime, documentId);
        // Cleans up per-document state on termination; the expectation lifetime is terminated
        // however many Start calls are still outstanding.
        documentLifetime.OnTermination(() =>
        {
          ReadOnlyLockRequests.Remove(documentId);
          if (myExpectCallbacksFromUnderlyingStore.TryGetValue(documentId, out var expectation))
          {
            expectation.Second.Terminate();
            myExpectCallbacksFromUnderlyingStore.Remove(documentId);
          }
        });
        if (document is VsDocumentWhidbey vsDocument)
        {
          // CreateIsEmpty gives a property that is true while there are no requests; WhenFalse
          // runs with a lifetime spanning each period in which requests exist, so the map holds
          // the id only during that period.
          vsDocument.GetReadOnlyLockRequests().CreateIsEmpty(documentLifetime).WhenFalse(documentLifetime,haveRequestsLifetime =>
          {
            ReadOnlyLockRequests.Add(haveRequestsLifetime, documentId, true);
          });
        }
      });
    }

    public IViewableSet<RunningDocumentId> RunningDocuments { get; }

    /// <summary>
    /// Values are always true; the presence of a key carries the information.
    /// </summary>
    public RdMap<RunningDocumentId, bool> ReadOnlyLockRequests { get; }

    public ModificationStamp GetDocumentLastModificationStamp(RunningDocumentId documentId)
    {
      return myLocks.ExecuteWithReadLock(() =>
      {
        var runningDocument = myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey;
        return runningDocument.LastModificationStamp;
      });
    }

    public bool ShouldSetPendingHandler(RunningDocumentId documentId)
    {
      return myLocks.ExecuteWithReadLock(() =>
      {
        var runningDocument = myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey;
        return runningDocument!.ShouldSetPendingHandler();
      });
    }

    public DocumentOperationHandlerType GetDocumentOperationHandlerType(RunningDocumentId documentId)
    {
      return myLocks.ExecuteWithReadLock(() =>
      {
        var runningDocument = myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey;
        // The first matching case wins, so a handler implementing
        // IVsDocumentOperationsHandlerWhidbey reports VisualStudio even if it also matched a later
        // case; unrecognised handlers report FileSystem.
        switch (runningDocument.GetDocumentOperationsHandler())
        {
          case FileSystemDocumentOperationsHandler _:
            return DocumentOperationHandlerType.FileSystem;
          case IVsDocumentOperationsHandlerWhidbey _:
            return DocumentOperationHandlerType.VisualStudio;
          case TransitionalDocumentOperationsHandler _:
            return DocumentOperationHandlerType.Transitional;
          case TextDocumentOperationsHandler _:
            return DocumentOperationHandlerType.Text;
          default:
            return DocumentOperationHandlerType.FileSystem;
        }
      });
    }

    public Task SetDocumentOperationHandlerAsync(RunningDocumentId documentId, DocumentOperationHandlerType handlerType, bool synchronizeText)
    {
      // Runs now or queues until the read lock can be taken; -1 skips documents whose id is
      // invalid, 0 marks that the handler was set.
      return myLocks.ExecuteOrQueueReadLockAsync(myLifetime, nameof(SetDocumentOperationHandlerAsync), () =>
      {
        var runningDocument = myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey;
        if (runningDocument.DocumentId.IsInvalid())
        {
          return -1;
        }

        runningDocument.SetDocumentOperationsHandler(handlerType, synchronizeText);

        return 0;
      });
    }

    public void RegisterAttachToVsTextBuffer(RunningDocumentId documentId, bool isEarlyBound)
    {
      myLocks.ExecuteWithReadLock(() =>
                                  {
                                    var runningDocument = myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey;
                                    // Locks the document under the owner
                                    // "VsDocumentWhidbeyInterop" so it stays running while
                                    // attached; TerminateVsTextBuffer unlocks with the same owner
                                    // string, so the two calls must be paired.
                                    myRunningDocuments.LockDocument(runningDocument, "VsDocumentWhidbeyInterop");
                                    runningDocument.RegisterAttachToVsTextBuffer(documentId, isEarlyBound);
                                  });
    }

    public void TerminateVsTextBuffer(RunningDocumentId documentId)
    {
      myLocks.ExecuteWithReadLock(() =>
      {
        var runningDocument = myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey;
        runningDocument.TerminateVsTextBuffer();
        myRunningDocuments.UnlockDocument(documentId, "VsDocumentWhidbeyInterop");
      });
    }

    public void RegisterEarlyBound(RunningDocumentId documentId, bool isEarlyBound)
    {
      myLocks.ExecuteWithReadLock(() =>
                                  {
                                    var runningDocument = myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey;
                                    runningDocument.RegisterEarlyBound(documentId, isEarlyBound);
                                  });
    }

    public void OnFileMoved(RunningDocumentId documentId, VirtualFileSystemPath projectFileLocation)
    {
      myLocks.ExecuteWithReadLock(() =>
      {
        var runningDocument = myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey;
        runningDocument.OnFileMoved(projectFileLocation);
      });
    }

    public void Release(RunningDocumentId documentId, VirtualFileSystemPath oldPath)
    {
      myLocks.ExecuteWithReadLock(() =>
      {
        var runningDocument = myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey;
        // When the frontend passes no old path, the document's current path is used.
        runningDocument.Release(oldPath ?? runningDocument.TryGetFilePath());
      });
    }

    public void SynchronizeDocument(RunningDocumentId documentId, bool reconcile)
    {
      myLocks.ExecuteWithReadLock(()=>
        {
          var runningDocument = myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey;
          runningDocument.SynchronizeDocument(reconcile);
        });
    }

    public string GetMoniker(RunningDocumentId documentId)
    {
      return myLocks.ExecuteWithReadLock(() =>
      {
        var document = myRunningDocuments.TryFindRunningDocument(documentId);
        var vsDocument = document as VsDocumentWhidbey;
        return vsDocument.Moniker;
      });
    }

    public string GetText(RunningDocumentId documentId)
    {
      return myLocks.ExecuteWithReadLock(() =>
      {
        var document = (myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey)!;
        return document.GetText();
      });
    }

    /// <summary>
    /// Per document, First counts outstanding Start calls and Second is the lifetime given to the
    /// document while that count is positive, e.g. Start, Start gives (2, L); Stop gives (1, L); a
    /// second Stop terminates L and removes the entry.
    /// </summary>
    private readonly IDictionary<RunningDocumentId, Pair<int, LifetimeDefinition>> myExpectCallbacksFromUnderlyingStore = new Dictionary<RunningDocumentId, Pair<int, LifetimeDefinition>>();
    public void StartExpectCallbacksFromUnderlyingStore(RunningDocumentId documentId)
    {
      myLocks.ExecuteWithReadLock(() =>
      {
        if (!myExpectCallbacksFromUnderlyingStore.TryGetValue(documentId, out var expectation))
        {
          // Only the first Start creates the lifetime, nested in the component's lifetime, and
          // tells the document; later Starts just increment. The count is kept even when no
          // document is found.
          expectation = Pair.Of(0, Lifetime.Define(myLifetime));
          (myRunningDocuments.TryFindRunningDocument(documentId) as VsDocumentWhidbey)?.ExpectCallbacksFromUnderlyingStore(expectation.Second.Lifetime);
        }

        myExpectCallbacksFromUnderlyingStore[documentId] = Pair.Of(expectation.First + 1, expectation.Second);
      });
    }

    public void StopExpectCallbacksFromUnderlyingStore(RunningDocumentId documentId)
    {
      myLocks.ExecuteWithReadLock(() =>
      {
        // A Stop with no matching Start does nothing.
        if (myExpectCallbacksFromUnderlyingStore.TryGetValue(documentId, out var expectation))
        {
          if (expectation.First == 1)
          {
            expectation.Second.Terminate();
            myExpectCallbacksFromUnderlyingStore.Remove(documentId);
          }
          else
          {
            myExpectCallbacksFromUnderlyingStore[documentId] = Pair.Of(expectation.First - 1, expectation.Second);
          }
        }
      });
    }
  }
}
