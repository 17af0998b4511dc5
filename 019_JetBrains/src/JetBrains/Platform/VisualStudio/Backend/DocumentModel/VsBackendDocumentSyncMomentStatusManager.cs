/*
 * Tracks, for each running document, the modification stamps that the frontend has reported as
 * sync moments, and answers whether a document's current stamp is one of them. The constructor
 * views the nested reactive map: while a stamp is alive it sits in mySyncMoments and is recorded
 * as the latest in myLastSyncMoments. When the stamp expires it is removed. Ending a document's
 * entry clears both maps for that id. Every change fires OnChanged, and every query reads the maps
 * under the lock on mySyncMoments.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Changes;
using JetBrains.Application.Parts;
using JetBrains.Collections.Viewable;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel
{
  [ShellComponent(InstantiationEx.PrivateComponent)]
  public class VsBackendDocumentSyncMomentStatusManager : DocumentSyncMomentStatusManager
  {
    private readonly IRunningDocuments myRunningDocuments;
    /// <summary>
    /// Holds all live stamps for each document, so a document can be in sync at several stamps at
    /// the same time.
    /// </summary>
    private readonly OneToSetMap<RunningDocumentId, ModificationStamp> mySyncMoments;

    // Lock by mySyncMoments
    private readonly Dictionary<RunningDocumentId, ModificationStamp> myLastSyncMoments;

    public VsBackendDocumentSyncMomentStatusManager(Lifetime lifetime, IRunningDocuments runningDocuments,
      IVsDocumentInSyncMoments vsDocumentInSyncMoments)
    {
      myRunningDocuments = runningDocuments;
      mySyncMoments = new OneToSetMap<RunningDocumentId, ModificationStamp>();
      myLastSyncMoments = new Dictionary<RunningDocumentId, ModificationStamp>();

      vsDocumentInSyncMoments.SyncMoments.View(lifetime, (pairLifetime, pair) =>
      {
        var runningDocumentId = pair.Key;
        // When the document's whole entry ends, all of its stamps and its latest record are
        // dropped at once.
        pairLifetime.OnTermination(() =>
        {
          lock (mySyncMoments)
          {
            mySyncMoments.RemoveKey(runningDocumentId);
            myLastSyncMoments.Remove(runningDocumentId);
          }

          // OnChanged fires outside the lock, so subscribers never run while the lock is held.
          OnChanged.Fire();
        });
        pair.Value.View(pairLifetime, (stampLifetime, stamp) =>
        {
          // Bracket runs the first action now and the second action when this stamp's lifetime
          // ends.
          stampLifetime.Bracket(() =>
          {
            lock (mySyncMoments)
            {
              mySyncMoments.Add(runningDocumentId, stamp);
              myLastSyncMoments[runningDocumentId] = stamp;
            }

            OnChanged.Fire();
          }, () =>
          {
            lock (mySyncMoments)
            {
              mySyncMoments.Remove(runningDocumentId, stamp);
              // The latest record is cleared only if it is this stamp. For example, stamps A then
              // B arrive and A expires: the latest stays B. If B expires first, the latest is
              // removed and does not fall back to A.
              if (myLastSyncMoments.TryGetValue(runningDocumentId, default(ModificationStamp)) == stamp)
              {
                myLastSyncMoments.Remove(runningDocumentId);
              }
            }

            OnChanged.Fire();
          });
        });
      });
    }

    /// <summary>
    /// Returns true when there are no running documents, and stops at the first document whose
    /// current stamp is not a live sync moment.
    /// </summary>
    public override bool AreAllDocumentsInSyncMoments()
    {
      foreach (var (document, runningDocumentId) in myRunningDocuments.DocumentsWithIds)
      {
        var stamp = document.LastModificationStamp;
        if (!IsDocumentInSyncMoment(runningDocumentId, stamp))
          return false;
      }

      return true;
    }

    public override bool IsDocumentInSyncMoment(IDocument document)
    {
      return document.ExecuteWithDocumentId(myRunningDocuments, "IsDocumentInSyncMoment", runningDocumentId =>
      {
        var modificationStamp = document.LastModificationStamp;
        return IsDocumentInSyncMoment(runningDocumentId, modificationStamp);
      });
    }

    /// <summary>
    /// Gives the most recently added stamp that is still recorded, which need not match the
    /// document's current stamp. Returns null when nothing is recorded.
    /// </summary>
    public override ModificationStamp? GetSyncMomentModificationStamp(IDocument document)
    {
      return document.ExecuteWithDocumentId<ModificationStamp?>(myRunningDocuments, "GetSyncMomentModificationStamp", runningDocumentId =>
      {
        lock (mySyncMoments)
        {
          if (myLastSyncMoments.TryGetValue(runningDocumentId, out var stamp))
            return stamp;

          return null;
        }
      });
    }

    /// <summary>
    /// Requires an exact pair match: the document's stamp must equal one that is still alive for
    /// that id.
    /// </summary>
    private bool IsDocumentInSyncMoment(RunningDocumentId runningDocumentId, ModificationStamp modificationStamp)
    {
      lock (mySyncMoments)
      {
        return mySyncMoments.ContainsPair(runningDocumentId, modificationStamp);
      }
    }
  }
}
