/*
 * Connects the document model's undo manager to a frontend through an interop channel. An undo
 * unit is opened by locking the running document and then asking the frontend for a unit. Both
 * steps are bracketed on one lifetime, so disposing the returned object ends the unit and unlocks
 * the document. Each backend action gets a numeric id, is stored per document and is reported to
 * the frontend. When the frontend later asks to undo or redo that id, the action is looked up and
 * run under a read lock. A document's stored actions are dropped when it leaves the running
 * documents.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.CommandProcessing;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsUndoManagerBackend : UndoManager
  {
    [NotNull]
    private readonly Lifetime myLifetime;
    [NotNull]
    private readonly IUndoManagerBackToFrontInterop myInterop;
    [NotNull]
    private readonly IRunningDocuments myRunningDocuments;
    [NotNull]
    private readonly IShellLocks myLocks;

    /// <summary>
    /// Per-document list of backend actions with their ids. Additions, lookups and removals come
    /// from different callbacks, so every access locks the map itself.
    /// </summary>
    [NotNull]
    private readonly OneToListMap<RunningDocumentId, (int actionId, IAsyncUndoRedo action)>
      myKnownBackendActions = new OneToListMap<RunningDocumentId, (int actionId, IAsyncUndoRedo action)>();

    private static readonly ILogger ourLog = Logging.Logger.GetLogger<VsUndoManagerBackend>();

    private int myActionCounter;


    public VsUndoManagerBackend(Lifetime lifetime, IUndoManagerBackToFrontInterop interop,
      IRunningDocuments runningDocuments, IShellLocks locks)
    {
      myLifetime = lifetime;
      myInterop = interop;
      myRunningDocuments = runningDocuments;
      myLocks = locks;

      // Once a document's actions are removed here, a later undo or redo request for their ids
      // only logs a warning.
      myRunningDocuments.DocumentsWithIds.AddRemove.Advise(lifetime, args =>
      {
        if (args.IsRemoving)
          lock (myKnownBackendActions)
            myKnownBackendActions.RemoveKey(args.Value.Item2);
      });
    }

    public override IDisposable UsingUndoUnit(IDocument document, string changeName)
    {
      var lifetimeDefinition = new LifetimeDefinition();
      // The document must be locked first because the id returned by the lock is what the frontend
      // unit is opened for.
      var documentId = lifetimeDefinition.Lifetime.Bracket(() => myRunningDocuments.LockDocument(document, changeName),
        l => myRunningDocuments.UnlockDocument(l, changeName));

      lifetimeDefinition.Lifetime.Bracket(() => myInterop.UsingUndoUnit(documentId, changeName),
        unitId => myInterop.TerminateChangeUnit(unitId));

      return lifetimeDefinition;
    }

    public override IDisposable UsingGlobalUndoUnit(IDocument document, string changeName)
    {
      var lifetimeDefinition = new LifetimeDefinition();

      // No document is locked here; only the frontend unit is opened and terminated.
      lifetimeDefinition.Lifetime.Bracket(
        () => myInterop.UsingGlobalUndoUnit(changeName),
        unitId => myInterop.TerminateChangeUnit(unitId)
      );

      return lifetimeDefinition;
    }

    public virtual void OnActionExecuted(IUndoableActionRecord actionRecord)
    {
      // The returned task is not awaited, so the caller does not wait for the frontend.
      myInterop.OnExecuteUndoableAction(actionRecord).NoAwait();
    }

    public virtual void OnBackendAction(RunningDocumentId documentId, IAsyncUndoRedo action)
    {
      ThreadingAssertions.AssertNonUIThread();

      // Ids come from a post-increment taken under the map's lock and are never reused; the first
      // id is 0.
      int actionId;
      lock (myKnownBackendActions)
      {
        actionId = myActionCounter++;
        myKnownBackendActions.Add(documentId, (actionId, action));
      }
      // The frontend receives this id and later passes it back as the unitId of
      // OnBackendUndoActionExecution.
      OnActionExecuted(new BackendUndoableActionRecord(actionId, documentId, false));
    }

    public void OnBackendUndoActionExecution(int unitId, bool undo)
    {
      // The lookup and the undo or redo may be queued, so they can run after this method has
      // returned.
      myLocks.ExecuteOrQueueReadLock(myLifetime, "Execute Backend Undo Action", () =>
      {
        IAsyncUndoRedo found = null;
        lock (myKnownBackendActions)
        {
          // The unitId does not name a document, so all documents' lists are scanned. For example,
          // unitId 3 matches the fourth action ever registered, in whichever document holds it.
          foreach (var (actionId, action) in myKnownBackendActions.Values)
          {
            if (actionId == unitId)
            {
              found = action;
              break;
            }
          }
        }

        if (found != null)
        {
          // Undo and Redo run after the map's lock is released.
          if (undo) found.Undo();
          else found.Redo();

          return;
        }

        ourLog.Warn($"There is no backend undo action found for the unitId={unitId}");
      });
    }
  }

  /// <summary>
  /// Makes this assembly's components require the document model zone.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDocumentModelZone> { }
}
