/*
 * Keeps an in-memory view of recent profiler snapshots. A dictionary holds every known snapshot by
 * Id, and two observable lists each have an Id lookup of their own: one for snapshots shown in the
 * list and one for temporary snapshots. The public Try* methods act on disk through ISnapshotUtils
 * and on persisted state through LiveSettingsRecentSnapshotsStorage, then call
 * ProcessChangedSnapshot or ProcessRemovedSnapshot to bring the lists into line.
 * ProcessAddedSnapshot is what first puts a snapshot into the dictionary. Each time the
 * application becomes active, every known snapshot is queued for refresh, and ForceInitializeAsync
 * schedules LoadSnapshots once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Components;
using JetBrains.Application.Progress;
using JetBrains.Common.Util.DataPipes;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Profiler.ProfilingSessions.RecentSnapshots;
using JetBrains.Profiler.ProfilingSessions.Resources;
using JetBrains.Profiler.ProfilingSessions.Sessions;
using JetBrains.Profiler.ProfilingSessions.ShellComponents.RecentSnapshots.Storage;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.DataStructures;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.Profiler.ProfilingSessions.ShellComponents.RecentSnapshots.LiveCollection
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public partial class RecentSnapshotsCollection : IRecentSnapshotsCollection
  {
    private readonly Lifetime myLifetime;
    /// <summary>
    /// Every snapshot passed to ProcessAddedSnapshot, including uninitialized ones that sit in
    /// neither list; ProcessChangedSnapshot ignores Ids missing from here.
    /// </summary>
    private readonly Dictionary<string, ILiveRecentSnapshot> myAllSnapshots;
    private readonly ListEvents<ILiveRecentSnapshot> mySnapshots;
    /// <summary>
    /// Mirrors mySnapshots by Id so that membership checks and removal by Id need no list scan; the
    /// list and its lookup must always change together.
    /// </summary>
    private readonly Dictionary<string, ILiveRecentSnapshot> mySnapshotsLookup;
    private readonly ListEvents<ILiveRecentSnapshot> myTempSnapshots;
    /// <summary>
    /// Mirrors myTempSnapshots by Id in the same way as mySnapshotsLookup does for mySnapshots.
    /// </summary>
    private readonly Dictionary<string, ILiveRecentSnapshot> myTempSnapshotsLookup;
    private readonly LiveSettingsRecentSnapshotsStorage mySnapshotsStorage;
    private readonly ISnapshotUtils mySnapshotUtils;
    private readonly IThreading myThreading;
    /// <summary>
    /// Set on the first ForceInitializeAsync call and never cleared, so LoadSnapshots is scheduled
    /// only once.
    /// </summary>
    private bool myIsInitializeForced;

    public RecentSnapshotsCollection(Lifetime lifetime, [NotNull] IThreading threading,
      [NotNull] LiveSettingsRecentSnapshotsStorage snapshotsStorage,
      [NotNull] ISnapshotUtils snapshotUtils,
      [CanBeNull] IIsApplicationActiveState applicationActiveState = null)
    {
      if (snapshotsStorage == null)
      {
        throw new ArgumentNullException(nameof(snapshotsStorage));
      }

      if (snapshotUtils == null)
      {
        throw new ArgumentNullException(nameof(snapshotUtils));
      }

      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));

      mySnapshotsStorage = snapshotsStorage;
      mySnapshotUtils = snapshotUtils;

      myLifetime = lifetime;
      myAllSnapshots = new Dictionary<string, ILiveRecentSnapshot>();

      // EnsureReadonly ties the list to ourReadonlyToken, and every Add and Remove in this class
      // passes that token.
      mySnapshots = new ListEvents<ILiveRecentSnapshot>($"{nameof(RecentSnapshotsCollection)}.{nameof(mySnapshots)}")
      {
        SuppressItemErrors = true
      }.EnsureReadonly(ourReadonlyToken);
      mySnapshotsLookup = new Dictionary<string, ILiveRecentSnapshot>();

      myTempSnapshots = new ListEvents<ILiveRecentSnapshot>($"{nameof(RecentSnapshotsCollection)}.{nameof(myTempSnapshots)}")
      {
        SuppressItemErrors = true
      }.EnsureReadonly(ourReadonlyToken);
      myTempSnapshotsLookup = new Dictionary<string, ILiveRecentSnapshot>();

      if (applicationActiveState != null)
      {
        // Transitions to inactive are ignored; each switch to active queues a refresh for every
        // snapshot in myAllSnapshots.
        applicationActiveState.IsApplicationActive.ToDataProvider().Subscribe(lifetime, isActive =>
          {
            if (!isActive)
            {
              return;
            }

            ourLogger.LogMessage(LoggingLevel.TRACE, "Refreshing recent snapshots");
            // ToArray copies the values first, so the dictionary can change during the loop
            // without breaking the enumeration.
            foreach (ILiveRecentSnapshot snapshot in myAllSnapshots.Values.ToArray())
            {
              RefreshSnapshot(snapshot);
            }
          }
          , false);
      }
    }

    public ICollectionEvents<ILiveRecentSnapshot> TempSnapshots => myTempSnapshots;

    public ICollectionEvents<ILiveRecentSnapshot> Snapshots => mySnapshots;

    /// <summary>
    /// Later calls return a completed task even while the first scheduled load is still running;
    /// the load runs on the main guarded scheduler under myLifetime.
    /// </summary>
    public Task ForceInitializeAsync()
    {
      if (myIsInitializeForced)
      {
        return Task.CompletedTask;
      }

      myIsInitializeForced = true;
      return myThreading.Tasks.StartNew(myLifetime, Scheduling.MainGuard, LoadSnapshots);
    }

    /// <summary>
    /// Nothing is refreshed here; the snapshot is only queued in storage.
    /// </summary>
    public void RefreshSnapshot([NotNull] IRecentSnapshot snapshot)
    {
      if (snapshot == null)
      {
        throw new ArgumentNullException(nameof(snapshot));
      }

      mySnapshotsStorage.EnqueueRefreshSnapshot(snapshot);
    }

    /// <summary>
    /// The snapshot must be in at least one list, and only temporary snapshots may be removed from
    /// disk. A locked file makes the method return false, or throw when throwOnFail is set. A
    /// temporary snapshot with removeFromDisk false is only hidden. A saved snapshot with
    /// removeFromDisk false is dropped from storage and from the collection, but its files stay on
    /// disk.
    /// </summary>
    public bool TryRemoveSnapshot([NotNull] IRecentSnapshot snapshot, bool removeFromDisk = true, bool throwOnFail = false)
    {
      if (snapshot == null)
      {
        throw new ArgumentNullException(nameof(snapshot));
      }

      if (!mySnapshotsLookup.ContainsKey(snapshot.Id) && !myTempSnapshotsLookup.ContainsKey(snapshot.Id))
      {
        throw new ArgumentException("Snapshot is not in list.", nameof(snapshot));
      }

      if (removeFromDisk && !snapshot.IsTemporary.Value)
      {
        throw new ArgumentException("Saved snapshots cannot be removed from disk.", nameof(snapshot));
      }

      if (removeFromDisk && !TryRemoveSnapshotFiles(snapshot.IndexFilePath.Value))
      {
        if (throwOnFail)
        {
          throw new ApplicationException($"Unable to delete the snapshot: The file '{snapshot.IndexFilePath.Value}' is locked.");
        }

        return false;
      }

      // Example: for a temporary snapshot with removeFromDisk false, ShowInList becomes false, so
      // ProcessChangedSnapshot removes it from mySnapshots and keeps it in myTempSnapshots, since
      // IsTemporary is still true.
      if (!removeFromDisk && snapshot.IsTemporary.Value)
      {
        snapshot.ShowInList.Value = false;
        ProcessChangedSnapshot(snapshot);
        return true;
      }

      // The result of removing the unpacked copy is ignored, so a locked unpacked file does not
      // stop the removal.
      if (!snapshot.UnpackedIndexFilePath.Value.IsNullOrEmpty())
      {
        TryRemoveSnapshotFiles(snapshot.UnpackedIndexFilePath.Value);
      }
      // Reached for a temporary snapshot whose files were deleted or for a saved snapshot kept on
      // disk; ProcessRemovedSnapshot also terminates the snapshot's lifetime.
      mySnapshotsStorage.TryRemoveSnapshot(snapshot);
      ProcessRemovedSnapshot(snapshot.Id);
      return true;
    }

    /// <summary>
    /// The file is renamed on disk first, and storage then records the returned path and its name.
    /// Any exception gives false unless throwOnFail rethrows it. The collection lists are not
    /// touched here.
    /// </summary>
    public bool TryRenameSnapshot([NotNull] IRecentSnapshot snapshot, [NotNull] FileSystemPath newIndexFileName, bool throwOnFail = false)
    {
      if (snapshot == null)
      {
        throw new ArgumentNullException(nameof(snapshot));
      }

      if (newIndexFileName.IsNullOrEmpty())
      {
        throw new ArgumentNullException(nameof(newIndexFileName));
      }

      // Example: renaming a snapshot at run1 with any extension to a path whose name is also run1
      // returns true and changes nothing.
      if (snapshot.IndexFilePath.Value.NameWithoutExtension.Equals(newIndexFileName.NameWithoutExtension))
      {
        return true;
      }

      try
      {
        var indexFilePath = mySnapshotUtils.RenameSnapshot(snapshot.IndexFilePath.Value, snapshot.StartTimeUtc.ToLocalTime(), newIndexFileName.NameWithoutExtension, snapshot.IsTemporary.Value, NullProgressIndicator.Create());
        return mySnapshotsStorage.TryRenameSnapshot(snapshot, indexFilePath, indexFilePath.NameWithoutExtension);
      }
      catch
      {
        if (throwOnFail)
        {
          throw;
        }

        return false;
      }
    }

    public bool TrySetSnapshotAsSaved([NotNull] IRecentSnapshot tempSnapshot, [NotNull] FileSystemPath savedSnapshotPath, bool throwOnFail = false)
    {
      if (tempSnapshot == null)
      {
        throw new ArgumentNullException(nameof(tempSnapshot));
      }

      if (savedSnapshotPath.IsNullOrEmpty())
      {
        throw new ArgumentNullException(nameof(savedSnapshotPath));
      }

      try
      {
        // The temporary path is read before the storage call, which may point the snapshot at
        // savedSnapshotPath.
        FileSystemPath tempSnapshotPath = tempSnapshot.IndexFilePath.Value;
        if (!mySnapshotsStorage.TrySetSnapshotAsSaved(tempSnapshot, savedSnapshotPath))
        {
          return false;
        }

        // Deleting the old temporary files is best effort: a failure is logged and swallowed, and
        // the method still returns true.
        ourLogger.CatchSilent(() => mySnapshotUtils.Delete(NullProgressIndicator.Create(), tempSnapshotPath, true));
        // If storage cleared IsTemporary, this drops the snapshot from myTempSnapshots.
        ProcessChangedSnapshot(tempSnapshot);
        return true;
      }
      catch (Exception e)
      {
        ourLogger.LogException(e);
        if (throwOnFail)
        {
          throw;
        }
        return false;
      }
    }

    /// <summary>
    /// A duplicate Id is ignored. An uninitialized snapshot is recorded only in myAllSnapshots and
    /// can join the lists later through ProcessChangedSnapshot. A snapshot that is both shown and
    /// temporary goes into both lists.
    /// </summary>
    private void ProcessAddedSnapshot(ILiveRecentSnapshot snapshot)
    {
      ourLogger.LogMessage(LoggingLevel.TRACE,
        $"Processing recent snapshot add. Id: '{snapshot.Id}', path: '{snapshot.IndexFilePath.Value}'");

      if (myAllSnapshots.ContainsKey(snapshot.Id))
      {
        return;
      }

      myAllSnapshots.Add(snapshot.Id, snapshot);

      if (!snapshot.IsInitialized.Value)
      {
        return;
      }

      if (snapshot.ShowInList.Value)
      {
        mySnapshotsLookup.Add(snapshot.Id, snapshot);
        mySnapshots.Add(snapshot, ourReadonlyToken);
      }

      if (snapshot.IsTemporary.Value)
      {
        myTempSnapshotsLookup.Add(snapshot.Id, snapshot);
        myTempSnapshots.Add(snapshot, ourReadonlyToken);
      }
    }

    /// <summary>
    /// Brings both lists into line with the snapshot's current ShowInList and IsTemporary flags.
    /// The local Process adds the snapshot when its flag is true and it is absent, and removes it
    /// when the flag is false and it is present; all other cases do nothing.
    /// </summary>
    private void ProcessChangedSnapshot(IRecentSnapshot snapshotInfo)
    {
      void Process
      (
        IRecentSnapshot recentSnapshotInfo,
        bool shouldBeAdded,
        bool shouldBeRemoved,
        ListEvents<ILiveRecentSnapshot> snapshots,
        Dictionary<string, ILiveRecentSnapshot> snapshotsLookup
      )
      {
        if (shouldBeAdded)
        {
          if (snapshotsLookup.ContainsKey(recentSnapshotInfo.Id))
          {
            return;
          }

          // A plain IRecentSnapshot is swapped for its live counterpart loaded from storage under
          // myLifetime; if that load fails, the add is skipped with a warning.
          if (!(recentSnapshotInfo is ILiveRecentSnapshot liveSnapshotInfo))
          {
            if (!mySnapshotsStorage.TryLoadLiveSnapshotById(myLifetime, recentSnapshotInfo.Id, out liveSnapshotInfo))
            {
              ourLogger.Log(LoggingLevel.WARN,
                $"Changed recent snapshot cannot be added to collection. Id: '{recentSnapshotInfo.Id}', Path: '{recentSnapshotInfo.IndexFilePath.Value}'");
              return;
            }
          }

          snapshotsLookup.Add(recentSnapshotInfo.Id, liveSnapshotInfo);
          snapshots.Add(liveSnapshotInfo, ourReadonlyToken);
          return;
        }

        if (shouldBeRemoved)
        {
          if (!snapshotsLookup.TryGetValue(recentSnapshotInfo.Id, out ILiveRecentSnapshot recentSnapshot))
          {
            return;
          }

          snapshotsLookup.Remove(recentSnapshot.Id);
          snapshots.Remove(recentSnapshot, ourReadonlyToken);
        }
      }

      ourLogger.LogMessage(LoggingLevel.TRACE, $"Processing recent snapshot change with Id: '{snapshotInfo.Id}'");

      // A snapshot must have gone through ProcessAddedSnapshot before its changes take effect.
      if (!myAllSnapshots.ContainsKey(snapshotInfo.Id))
      {
        ourLogger.LogMessage(LoggingLevel.WARN, "Recent snapshot has not been added yet.");
        return;
      }

      Process(snapshotInfo, snapshotInfo.ShowInList.Value, !snapshotInfo.ShowInList.Value, mySnapshots, mySnapshotsLookup);
      Process(snapshotInfo, snapshotInfo.IsTemporary.Value, !snapshotInfo.IsTemporary.Value, myTempSnapshots, myTempSnapshotsLookup);
    }

    /// <summary>
    /// Removes the snapshot from the dictionary and from both lists whatever its flags, then
    /// terminates the lifetime of a LiveRecentSnapshot, logging and swallowing any exception.
    /// </summary>
    private void ProcessRemovedSnapshot(string snapshotId)
    {
      ourLogger.LogMessage(LoggingLevel.TRACE, $"Processing recent snapshot remove. Id: {snapshotId}");

      if (!myAllSnapshots.TryGetValue(snapshotId, out ILiveRecentSnapshot recentSnapshot))
      {
        ourLogger.LogMessage(LoggingLevel.WARN, "Recent snapshot has not been added yet.");
        return;
      }

      myAllSnapshots.Remove(snapshotId);

      // remove from both lists
      mySnapshotsLookup.Remove(snapshotId);
      mySnapshots.Remove(recentSnapshot, ourReadonlyToken);

      myTempSnapshotsLookup.Remove(snapshotId);
      myTempSnapshots.Remove(recentSnapshot, ourReadonlyToken);

      if (recentSnapshot is LiveRecentSnapshot liveRecentSnapshot)
      {
        ourLogger.CatchSilent(() => liveRecentSnapshot.LifetimeDef.Terminate());
      }
    }

    /// <summary>
    /// If any file of the snapshot is locked, nothing is deleted and the method returns false;
    /// otherwise all files are deleted. Exceptions are caught and logged by CatchSilent.
    /// </summary>
    private bool TryRemoveSnapshotFiles(FileSystemPath indexFile)
    {
      ourLogger.Verbose("TryRemoveSnapshotFiles");

      return ourLogger.CatchSilent(() =>
      {
        var lockedFiles = mySnapshotUtils.Locked(indexFile);
        if (lockedFiles.Any())
        {
          ourLogger.Verbose("TryRemoveSnapshotFiles: some files are locked, exiting without action");
          return false;
        }

        mySnapshotUtils.Delete(NullProgressIndicator.Create(), indexFile, true);
        return true;
      });
    }

    private static readonly ILogger ourLogger = Logger.GetLogger<RecentSnapshotsCollection>();
    /// <summary>
    /// One token shared by both lists; the lists can only be changed by code that holds it.
    /// </summary>
    private static readonly StandardPreconditions.ReadonlyToken ourReadonlyToken = new("RecentSnapshotsCollection");
  }
}
