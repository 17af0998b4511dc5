/*
 * Keeps the profiler's list of recent snapshots in one live settings file,
 * "dotTrace/recentSnapshots.model" under the host folder, and turns its entries into snapshot
 * objects. Each snapshot has an entry keyed by its id, a second key that maps its index file's
 * full path to that id, and child keys under the id that hold its module list. Add, update, hide,
 * rename and save calls write these keys, and readers get either fixed copies or live objects
 * whose properties follow the stored keys. Changes to the file reach listeners through the Changed
 * signal. LoadStoredSnapshots repairs old or broken entries before it builds the live objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Common.Util;
using JetBrains.Common.Util.DataPipes;
using JetBrains.Common.Util.Shell;
using JetBrains.Common.Util.Shell.ViewerHelpers;
using JetBrains.Common.Util.Snapshot.Recent;
using JetBrains.Lifetimes;
using JetBrains.Platform.Util;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.ProfilingSessions.RecentSnapshots;
using JetBrains.Profiler.ProfilingSessions.Sessions;
using JetBrains.DataFlow;
using JetBrains.Util;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Profiler.ProfilingSessions.ShellComponents.RecentSnapshots.Storage
{
  /// <summary>
  /// One object serves both storage interfaces, and every read and write goes through the single
  /// live file opened in the constructor.
  /// </summary>
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  [ZoneMarker(typeof(IViewerOpenerZone))]
  public class LiveSettingsRecentSnapshotsStorage : IRecentSnapshotsStorage, IRecentSnapshotsLightweightStorage
  {
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly IThreading myThreading;
    private readonly ConfigurationDeserializer myConfigurationDeserializer;
    private readonly ISnapshotsSettingsProvider myStorageSettings;
    private readonly SettingsFileLive mySnapshotsLiveFile;
    private readonly IRemoteInstanceManager myRemoteInstancesManager;
    private readonly MultipleSnapshotViewersTracker myViewersTracker;
    /// <summary>
    /// This token is passed to every EnsureReadonly and SetValue call here, so the snapshot
    /// properties handed out are only changed through this class.
    /// </summary>
    private static readonly StandardPreconditions.ReadonlyToken ourReadonlyToken = new StandardPreconditions.ReadonlyToken(nameof(LiveSettingsRecentSnapshotsStorage));

    /// <summary>
    /// Stays null until Changed is first read, so ReadLiveSnapshot's "?." fire does nothing before
    /// anyone has asked for change tracking.
    /// </summary>
    private ISignal<RecentSnapshotStorageChange> myChangedSignal;

    /// <summary>
    /// storageSettings may be null, but then IsTemporary throws for any entry whose State is None.
    /// </summary>
    public LiveSettingsRecentSnapshotsStorage(
      Lifetime lifetime,
      HostInfo hostInfo,
      ISettingsFactory settingsFactory,
      ILogger logger,
      IThreading threading,
      ConfigurationDeserializer configurationDeserializer,
      IRemoteInstanceManager remoteInstancesManager,
      ISnapshotsSettingsProvider storageSettings = null)
    {
      // lifetime and remoteInstancesManager are not checked here, unlike the other required
      // arguments.
      if (hostInfo == null) throw new ArgumentNullException(nameof(hostInfo));
      if (settingsFactory == null) throw new ArgumentNullException(nameof(settingsFactory));
      if (logger == null) throw new ArgumentNullException(nameof(logger));
      if (threading == null) throw new ArgumentNullException(nameof(threading));
      if (configurationDeserializer == null) throw new ArgumentNullException(nameof(configurationDeserializer));

      myLifetime = lifetime;
      myLogger = logger;
      myThreading = threading;
      myConfigurationDeserializer = configurationDeserializer;
      myStorageSettings = storageSettings;
      myRemoteInstancesManager = remoteInstancesManager;
      myViewersTracker = new MultipleSnapshotViewersTracker(remoteInstancesManager);
      // With no name prefix this resolves to dotTrace/recentSnapshots.model under the host folder.
      var modelFilePath = GetModelFilePath(hostInfo, "recentSnapshots");
      // The directory is created first so that opening the live file below has a folder to write
      // into.
      modelFilePath.Directory.CreateDirectory();
      // The file is bound to a sub-lifetime of the component lifetime and opened with
      // ForceLiveFileFlush.
      mySnapshotsLiveFile = settingsFactory.OpenLiveSettingsFile(modelFilePath, 
        lifetime.CreateSubLifetime(nameof(LiveSettingsRecentSnapshotsStorage) + "." + nameof(ISettingsFactory.OpenLiveSettingsFile)), 
        SettingsFactoryOptions.ForceLiveFileFlush);
    }

    /// <summary>
    /// The subscription on the live file is made only on first access, and later reads return the
    /// same signal.
    /// </summary>
    public ISignal<RecentSnapshotStorageChange> Changed => myChangedSignal ?? (myChangedSignal = InitializeChangeTracking());

    /// <summary>
    /// Turns each batch of live-file changes into at most one RecentSnapshotStorageChange, holding
    /// rebuilt live snapshots and the ids of removed entries.
    /// </summary>
    private ISignal<RecentSnapshotStorageChange> InitializeChangeTracking()
    {
      var storageChangedSignal = new Signal<RecentSnapshotStorageChange>("LiveSettingsRecentSnapshotsInfoStorage.myChangedSignal");
      mySnapshotsLiveFile.Changed.Advise(myLifetime, change =>
      {
        // Ids of snapshot entries whose update touched ShowInList or State; a change to any other
        // property is dropped by HasInterestedChange.
        var updates = change.TypeWiseChanges
          .Where(c => typeof(RecentSnapshotSettingsKey).IsAssignableFrom(c.KeyType))
          .Select(c => c.KeyInstance)
          .Where(c => c.ChangeType == SettingsChangeType.Update)
          .Where(HasInterestedChange)
          .Distinct(c => c.TryGetIndexValue())
          .Select(c => c.TryGetIndexValue() as string)
          .Where(c => !string.IsNullOrEmpty(c));

        // Index-file paths that were newly added to the path-to-id map.
        var adds = change.TypeWiseChanges
          .Where(c => typeof(RecentSnapshotIndexFilePathSettingsKey).IsAssignableFrom(c.KeyType))
          .Select(c => c.KeyInstance)
          .Where(c => c.ChangeType == SettingsChangeType.Add)
          .Distinct(c => c.TryGetIndexValue())
          .Select(c => c.TryGetIndexValue() as string)
          .Where(c => !string.IsNullOrEmpty(c));

        // Index-file paths that were removed from the path-to-id map.
        var deletes = change.TypeWiseChanges
          .Where(c => typeof(RecentSnapshotIndexFilePathSettingsKey).IsAssignableFrom(c.KeyType))
          .Select(c => c.KeyInstance)
          .Where(c => c.ChangeType == SettingsChangeType.Delete)
          .Distinct(c => c.TryGetIndexValue())
          .Select(c => c.TryGetIndexValue() as string)
          .Where(c => !string.IsNullOrEmpty(c));

        // The ids of the snapshot entries deleted.
        var removedIds = change.TypeWiseChanges
          .Where(c => typeof(RecentSnapshotSettingsKey).IsAssignableFrom(c.KeyType))
          .Select(c => c.KeyInstance)
          .Where(c => c.ChangeType == SettingsChangeType.Delete)
          .Select(c => c.TryGetIndexValue() as string)
          .Where(c => !string.IsNullOrEmpty(c))
          .ToArray();

        // Update indexes are ids while add indexes are paths, so adds are resolved to their ids
        // before joining the set, which is later matched against snapshot ids.
        var allUpdatedSnapshots = updates.Concat(adds
            .Select(c => mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotIndexFilePathSettingsKey>(c).GetEntry().RecentSnapshotId)
            .Where(c => !string.IsNullOrEmpty(c)))
          .ToHashSet();
        // Ids to rebuild: every updated or added id, plus the index of the snapshot key found for
        // each removed key and deleted path. Each id is read again from the file and turned into a
        // live snapshot, and any id whose entry can no longer be read is dropped.
        var snapshots = allUpdatedSnapshots
          .Concat(change.RemovedKeys
            .Concat(deletes)
            .Select(c => mySnapshotsLiveFile.GetKey<RecentSnapshotSettingsKey>(c).TryGetIndex<string>())
            .Where(c => !string.IsNullOrEmpty(c)))
          .Distinct()
          .Select(c => mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotSettingsKey>(c))
          .Select(c =>
          {
            // GetEntry can throw for a key that is gone or malformed; the error is logged and the
            // id is skipped instead of ending the whole handler.
            try
            {
              return new
              {
                Key = c,
                Entry = c.GetEntry()
              };
            }
            catch (Exception e)
            {
              myLogger.LogException(e);
              return null;
            }
          })
          .Where(c => c != null)
          .Select(c =>
          {
            // A configuration that fails to parse is logged and drops only that snapshot.
            try
            {
              return new
              {
                c.Key,
                c.Entry,
                Configuration = TryReadProfileConfiguration(c.Entry.ConfigurationXml),
              };
            }
            catch (Exception e)
            {
              myLogger.LogException(e);
              return null;
            }
          })
          .Where(c => c != null)
          .Select(c => ReadLiveSnapshot(myLifetime, c.Key, c.Entry, c.Configuration))
          .ToArray();
        // After a removal, every entry still stored is listed. Their ids decide whether a rebuilt
        // snapshot goes in the first or the second list, and the ids of the deleted entries are
        // reported as removed.
        var removedSnapshots = change.RemovedKeys.Any() || deletes.Any()
          ? mySnapshotsLiveFile.GetAllEntries<RecentSnapshotSettingsKey>()
          : Array.Empty<RecentSnapshotSettingsKey>();
        // Nothing is fired when a batch holds no rebuilt snapshot and no removal. The two lists
        // split the non-null rebuilt snapshots by the same test, so each one lands in exactly one
        // list.
        if (snapshots.Any(c => c != null) || removedSnapshots.Any() || removedIds.Any())
        {
          storageChangedSignal.Fire(new RecentSnapshotStorageChange(
            snapshots.WhereNotNull(c => allUpdatedSnapshots.Contains(c.Id) || removedSnapshots.Any(s => s.Id == c.Id)), 
            snapshots.WhereNotNull(c => allUpdatedSnapshots.Contains(c.Id) == false && removedSnapshots.Any(s => s.Id == c.Id) == false), 
            removedIds));
        }
      });

      // The advice lives as long as myLifetime, so the signal keeps firing until the component
      // ends.
      return storageChangedSignal;
    }

    /// <summary>
    /// Reads every stored entry, repairs or deletes the bad ones, and returns live snapshots for
    /// the rest. Key reads and snapshot building run through the dispatcher, because
    /// ReadLiveSnapshot asserts the main thread; parsing and cleanup run on the calling thread in
    /// between.
    /// </summary>
    public IEnumerable<ILiveRecentSnapshot> LoadStoredSnapshots()
    {
      List<LiveRecentSnapshot> snapshots = new();
      var recentSnapshotIndexFilePathSettingsKeys = default(HashSet<string>);
      (IIndexedKey<RecentSnapshotSettingsKey> IndexedKey, RecentSnapshotSettingsKey Entry)[] entryInfos = null;

      myThreading.Dispatcher.Invoke($"LiveSettingsRecentSnapshotsInfoStorage.{nameof(LoadStoredSnapshots)}", () =>
      {
        // The set of paths that already have a path-to-id key; cleanup adds the key for any
        // surviving entry whose path is missing from this set.
        recentSnapshotIndexFilePathSettingsKeys = mySnapshotsLiveFile.GetAllKeys<RecentSnapshotIndexFilePathSettingsKey>().Select(c => c.GetIndex<string>()).ToHashSet();
        // Each entry is read on its own inside myLogger.Catch, so one unreadable entry does not
        // stop the others from loading.
        entryInfos = mySnapshotsLiveFile.GetAllKeys<RecentSnapshotSettingsKey>()
          .Select(indexedKey => (IndexedKey: indexedKey, Entry: myLogger.Catch(indexedKey.GetEntry))).ToArray();
      }, TaskPriority.Default);

      // A null Entry from the logged catch above gets no configuration, so cleanup can delete it.
      var snapshotInfos = entryInfos.Select(entry => (entry.IndexedKey, entry.Entry, Configuration: entry.Entry == null ? null : TryReadProfileConfiguration(entry.Entry.ConfigurationXml)))
        .ToList();
      // Cleanup deletes bad keys from the file and also removes them from snapshotInfos, so only
      // surviving entries reach the next step.
      CleanupRecentSnapshots(snapshotInfos, recentSnapshotIndexFilePathSettingsKeys);

      myThreading.Dispatcher.Invoke($"LiveSettingsRecentSnapshotsInfoStorage.{nameof(LoadStoredSnapshots)}", () =>
      {
        // TryReadLiveSnapshot yields null when building fails, and WhereNotNull drops those
        // snapshots.
        snapshots.AddRange(snapshotInfos.Select(c => TryReadLiveSnapshot(c.Item1, c.Entry, c.Configuration)).WhereNotNull());
      }, TaskPriority.Default);

      return snapshots;
    }

    /// <summary>
    /// Checks the path-to-id map and also any snapshot entry keyed directly by the full path, which
    /// is the id FixRecentSnapshotId gives to entries that have none.
    /// </summary>
    public bool ContainsSnapshot(FileSystemPath snapshotPath)
    {
      return mySnapshotsLiveFile.IsIndexedKeyDefined<RecentSnapshotIndexFilePathSettingsKey>(snapshotPath.FullPath) ||
             mySnapshotsLiveFile.IsIndexedKeyDefined<RecentSnapshotSettingsKey>(snapshotPath.FullPath);
    }

    /// <summary>
    /// Only the id-keyed snapshot entries are checked; the path map is not used here.
    /// </summary>
    private bool ContainsSnapshotById(string snapshotId)
    {
      return mySnapshotsLiveFile.IsIndexedKeyDefined<RecentSnapshotSettingsKey>(snapshotId);
    }

    /// <summary>
    /// Stores the snapshot as Temporary, with no creation or last-opened date and an empty unpacked
    /// path, then returns a read-only copy built from the new entry. Unlike AddOrUpdateSnapshot, it
    /// does not look for an existing entry first.
    /// </summary>
    public IRecentSnapshot AddSnapshot(FileSystemPath snapshotPath, string snapshotName, RecentSnapshotInfo recentSnapshotInfo, ProfileConfiguration profileConfiguration)
    {
      if (snapshotPath == null) throw new ArgumentNullException(nameof(snapshotPath));
      // The file has to exist; the private AddSnapshot also reads its last access time.
      if (!snapshotPath.ExistsFile)
      {
        throw new ArgumentException($"Snapshot index file {snapshotPath} does not exist.");
      }
      if (recentSnapshotInfo == null) throw new ArgumentNullException(nameof(recentSnapshotInfo));
      if (snapshotName == null) throw new ArgumentNullException(nameof(snapshotName));

      var settingsKey = AddSnapshot(snapshotPath, snapshotName, recentSnapshotInfo, true, null, null, FileSystemPath.Empty);       
      return ReadSnapshot(settingsKey, profileConfiguration);
    }

    /// <summary>
    /// A path that is already known only gets its last-opened date, visibility and unpacked path
    /// refreshed. Otherwise the reader supplies the snapshot info and a new entry is added.
    /// </summary>
    void IRecentSnapshotsLightweightStorage.AddOrUpdateSnapshot(FileSystemPath snapshotPath, IRecentSnapshotInfoReader reader, bool isTemporary, string name, DateTime? creationDate, DateTime? lastOpenedDate, FileSystemPath unpackedSnapshotPath)
    {
      if (snapshotPath == null) throw new ArgumentNullException(nameof(snapshotPath));
      if (!snapshotPath.ExistsFile)
      {
        throw new ArgumentException($"Snapshot index file {snapshotPath} does not exist.");
      }
      if (ContainsSnapshot(snapshotPath))
      {
        UpdateSnapshotProperties(snapshotPath, lastOpenedDate, unpackedSnapshotPath);
        return;
      }
      // The reader is used only for new paths and is not null-checked.
      var recentSnapshotInfo = reader.Read(snapshotPath);
      var configuration = TryReadProfileConfiguration(recentSnapshotInfo.ConfigurationXml);
      // An empty or null name falls back to the presentable name derived from the info and its
      // parsed configuration.
      name = string.IsNullOrEmpty(name) ? recentSnapshotInfo.GetPresentableName(configuration) : name;
      AddSnapshot(snapshotPath, name, recentSnapshotInfo, isTemporary, creationDate, lastOpenedDate, unpackedSnapshotPath);
    }

    /// <summary>
    /// Marks a known snapshot as hidden and pending removal, first in the stored entry (looked up
    /// by its id) and then in the object's own properties. It returns false and changes nothing
    /// when the path is unknown. After this, UpdateSnapshotProperties leaves the entry alone, so
    /// reopening it does not show it again.
    /// </summary>
    public bool TryHideSnapshotAndMarkRemoved(IRecentSnapshot snapshot)
    {
      if (snapshot == null) throw new ArgumentNullException(nameof(snapshot));

      if (!ContainsSnapshot(snapshot.IndexFilePath.Value))
      {
        return false;
      }

      var key = mySnapshotsLiveFile.GetKey<RecentSnapshotSettingsKey>(snapshot.Id);
      var settingsKey = key.GetEntry();
      settingsKey.ShowInList = false;
      settingsKey.ShouldBeRemoved = true;
      key.SetEntry(settingsKey);

      snapshot.ShowInList.SetValue(false, ourReadonlyToken);
      snapshot.ShouldBeRemoved.SetValue(true, ourReadonlyToken);

      return true;
    }

    /// <summary>
    /// Deletes both the path key and the id key and reports true without checking that either
    /// existed.
    /// </summary>
    public bool TryRemoveSnapshot(IRecentSnapshot snapshot)
    {
      if (snapshot == null) throw new ArgumentNullException(nameof(snapshot));

      mySnapshotsLiveFile.DeleteIndexedKey<RecentSnapshotIndexFilePathSettingsKey>(snapshot.IndexFilePath.Value.FullPath);
      mySnapshotsLiveFile.DeleteIndexedKey<RecentSnapshotSettingsKey>(snapshot.Id);

      return true;
    }


    /// <summary>
    /// Moves the path-to-id key from the old path to the new one, then updates the stored entry and
    /// the object. FixRecentSnapshotId runs before IndexFilePath changes, so an id-less entry kept
    /// under "old.dtp" gets the id "old.dtp", which still matches the key it is stored under. The
    /// refresh at the end recomputes size and file existence for the new path.
    /// </summary>
    public bool TryRenameSnapshot(IRecentSnapshot snapshot, FileSystemPath newIndexFilePath, string newName)
    {
      if (snapshot == null) throw new ArgumentNullException(nameof(snapshot));
      if (newIndexFilePath.IsNullOrEmpty()) throw new ArgumentNullException(nameof(newIndexFilePath));
      if (newName.IsNullOrEmpty()) throw new ArgumentNullException(nameof(newName));

      if (!ContainsSnapshot(snapshot.IndexFilePath.Value))
      {
        return false;
      }

      mySnapshotsLiveFile.DeleteIndexedKey<RecentSnapshotIndexFilePathSettingsKey>(snapshot.IndexFilePath.Value.FullPath);

      mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotIndexFilePathSettingsKey>(newIndexFilePath.FullPath)
        .SetEntry(new RecentSnapshotIndexFilePathSettingsKey() { RecentSnapshotId = snapshot.Id });

      var snapshotKey = mySnapshotsLiveFile.GetKey<RecentSnapshotSettingsKey>(snapshot.Id);
      var snapshotEntry = snapshotKey.GetEntry();
      FixRecentSnapshotId(snapshotEntry);

      snapshotEntry.Name = newName;
      snapshotEntry.IndexFilePath = newIndexFilePath;
      snapshotKey.SetEntry(snapshotEntry);

      snapshot.IndexFilePath.SetValue(newIndexFilePath, ourReadonlyToken);
      snapshot.Name.SetValue(newName, ourReadonlyToken);

      EnqueueRefreshSnapshot(snapshot);

      return true;
    }

    /// <summary>
    /// Returns a fixed copy that does not follow later changes in the file; this must run on the
    /// main thread, which TryLoadSnapshotSettings asserts.
    /// </summary>
    public bool TryLoadReadonlySnapshot(FileSystemPath snapshotPath, out IRecentSnapshot recentSnapshot)
    {
      recentSnapshot = null;
      if (!TryLoadSnapshotSettings(snapshotPath, out var snapshotKey, out var snapshotEntry))
      {
        return false;
      }

      recentSnapshot = ReadSnapshot(snapshotEntry, TryReadProfileConfiguration(snapshotEntry.ConfigurationXml));
      return snapshotKey != null && snapshotEntry != null;
    }

    /// <summary>
    /// Like TryLoadReadonlySnapshot, but the result is bound to the stored key and ends with
    /// snapshotLifetime.
    /// </summary>
    public bool TryLoadLiveSnapshot(Lifetime snapshotLifetime, FileSystemPath snapshotPath, out ILiveRecentSnapshot recentSnapshot)
    {
      recentSnapshot = null;
      if (!TryLoadSnapshotSettings(snapshotPath, out var snapshotKey, out var snapshotEntry))
      {
        return false;
      }

      recentSnapshot = ReadLiveSnapshot(snapshotLifetime, snapshotKey, snapshotEntry, TryReadProfileConfiguration(snapshotEntry.ConfigurationXml));
      return snapshotKey != null && snapshotEntry != null;
    }

    /// <summary>
    /// Looks the entry up by id alone, skipping the path-to-id map.
    /// </summary>
    internal bool TryLoadLiveSnapshotById(Lifetime snapshotLifetime, string snapshotId, out ILiveRecentSnapshot recentSnapshot)
    {
      recentSnapshot = null;
      if (!TryLoadSnapshotSettingsById(snapshotId, out var snapshotKey, out var snapshotEntry))
      {
        return false;
      }

      recentSnapshot = ReadLiveSnapshot(snapshotLifetime, snapshotKey, snapshotEntry, TryReadProfileConfiguration(snapshotEntry.ConfigurationXml));
      return snapshotKey != null && snapshotEntry != null;
    }


    /// <summary>
    /// Turns a temporary snapshot into a saved one at savedSnapshotPath, keeping its id. The
    /// temporary path gets a fresh id and a hidden entry marked ShouldBeRemoved, so it stays in the
    /// file apart from the saved snapshot. Each failed precondition logs a warning and returns
    /// false before anything is written.
    /// </summary>
    public bool TrySetSnapshotAsSaved(IRecentSnapshot tempSnapshot, FileSystemPath savedSnapshotPath)
    {
      if (tempSnapshot == null) throw new ArgumentNullException(nameof(tempSnapshot));
      if (savedSnapshotPath.IsNullOrEmpty()) throw new ArgumentNullException(nameof(savedSnapshotPath));
      if (tempSnapshot.IndexFilePath.Value.IsNullOrEmpty()) throw new ArgumentNullException(nameof(savedSnapshotPath));

      if (!tempSnapshot.IsTemporary.Value)
      {
        myLogger.Warn("Can't set snapshot as saved. Source snapshot is not temporary.");
        return false;
      }

      if (!ContainsSnapshot(tempSnapshot.IndexFilePath.Value))
      {
        myLogger.Warn("Can't set snapshot as saved. Source temp snapshot is not in list of recent snapshots.");
        return false;
      }

      if (ContainsSnapshot(savedSnapshotPath))
      {
        myLogger.Warn("Can't set snapshot as saved. Target snapshot is already in list of recent snapshots.");
        return false;
      }

      var tempSnapshotPath = tempSnapshot.IndexFilePath.Value;
      // The temporary path's key is deleted here and then created again below, pointing at a new
      // id, once the saved path has taken over the old id.
      mySnapshotsLiveFile.DeleteIndexedKey<RecentSnapshotIndexFilePathSettingsKey>(tempSnapshotPath.FullPath);

      mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotIndexFilePathSettingsKey>(savedSnapshotPath.FullPath)
        .SetEntry(new RecentSnapshotIndexFilePathSettingsKey() { RecentSnapshotId = tempSnapshot.Id });

      var snapshotKey = mySnapshotsLiveFile.GetKey<RecentSnapshotSettingsKey>(tempSnapshot.Id);
      var snapshotEntry = snapshotKey.GetEntry();
      // Writes the path as the id on entries that have none, before IndexFilePath moves to the
      // saved path.
      FixRecentSnapshotId(snapshotEntry);

      snapshotEntry.Name = savedSnapshotPath.NameWithoutExtension;
      snapshotEntry.IndexFilePath = savedSnapshotPath;
      snapshotEntry.State = RecentSnapshotState.Saved;
      snapshotKey.SetEntry(snapshotEntry);

      tempSnapshot.Name.SetValue(savedSnapshotPath.NameWithoutExtension, ourReadonlyToken);
      tempSnapshot.IndexFilePath.SetValue(savedSnapshotPath, ourReadonlyToken);
      tempSnapshot.IsTemporary.SetValue(false, ourReadonlyToken);

      // A new id is needed because the original id now belongs to the saved snapshot.
      var tempSnapshotId = Guid.NewGuid().ToString();
      mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotIndexFilePathSettingsKey>(tempSnapshotPath.FullPath)
        .SetEntry(new RecentSnapshotIndexFilePathSettingsKey() { RecentSnapshotId = tempSnapshotId });

      var newTempSnapshotKey = mySnapshotsLiveFile.GetKey<RecentSnapshotSettingsKey>(tempSnapshotId);
      var tempSnapshotEntry = newTempSnapshotKey.GetEntry();
      tempSnapshotEntry.Id = tempSnapshotId;
      tempSnapshotEntry.Name = tempSnapshotPath.NameWithoutExtension;
      tempSnapshotEntry.IndexFilePath = tempSnapshotPath;
      tempSnapshotEntry.State = RecentSnapshotState.Temporary;
      tempSnapshotEntry.ShouldBeRemoved = true;
      tempSnapshotEntry.ShowInList = false;
      // The unpacked path moves along with the temporary entry, with Empty used when the snapshot
      // has none.
      tempSnapshotEntry.UnpackedIndexFilePath = tempSnapshot.UnpackedIndexFilePath.Value ?? FileSystemPath.Empty;
      newTempSnapshotKey.SetEntry(tempSnapshotEntry);

      // The saved object's path changed, so its size and existence are recomputed.
      EnqueueRefreshSnapshot(tempSnapshot);

      return true;
    }

    /// <summary>
    /// Only live snapshots have a refresh signal; any other IRecentSnapshot is accepted and
    /// ignored.
    /// </summary>
    public void EnqueueRefreshSnapshot(IRecentSnapshot snapshot)
    {
      if (snapshot == null) throw new ArgumentNullException(nameof(snapshot));

      // Refresh raises the snapshot's signal, which sends its current paths through the size and
      // existence pipe again.
      if (snapshot is LiveRecentSnapshot liveRecentSnapshot)
      {
        liveRecentSnapshot.Refresh();
      }
    }

    /// <summary>
    /// Writes a new entry with a fresh GUID id, its module list and its path-to-id key, then
    /// flushes the file. If lastOpenedDate is null, the last access date is the latest of the
    /// file's last access time, the creation date (or the file's access time) and the recorded
    /// start time. For example, access at 10:00, no creation date and a start at 09:00 give 10:00.
    /// </summary>
    private RecentSnapshotSettingsKey AddSnapshot(FileSystemPath snapshotPath, string name, RecentSnapshotInfo recentSnapshotInfo, bool isTemporary, DateTime? creationDate, DateTime? lastOpenedDate, FileSystemPath unpackedSnapshotPath)
    {
      var lastAccess = snapshotPath.FileLastAccessedTimeUtc;

      var last = lastOpenedDate ?? new[]
      {
        lastAccess,
        creationDate ?? lastAccess,
        recentSnapshotInfo.StartTimeUtc,
      }.Max();

      // A new GUID is used every time, so the same path added twice gets two ids, and the path key
      // points to the later one.
      var id = Guid.NewGuid().ToString();

      var recentSnapshot = new RecentSnapshotSettingsKey
      {
        Id = id,
        Name = name,
        IsFavorite = false,
        LastAccessDateUtc = last,
        StartTimeUtc = creationDate ?? recentSnapshotInfo.StartTimeUtc,
        EndTimeUtc = recentSnapshotInfo.EndTimeUtc,
        State = isTemporary ? RecentSnapshotState.Temporary : RecentSnapshotState.Saved,
        ShowInList = true,
        IndexFilePath = snapshotPath,
        ProcessName = recentSnapshotInfo.ProcessName,
        CommandLine = recentSnapshotInfo.CommandLine,
        ConfigurationXml = recentSnapshotInfo.ConfigurationXml,
        Modules = string.Empty,
        UnpackedIndexFilePath = unpackedSnapshotPath ?? FileSystemPath.Empty
      };

      // All modules go into one child key under a new GUID index beneath the snapshot's id, joined
      // with commas, which ReadModules splits again.
      mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotModulesKey2>(GuidIndex.NewGuid(), SettingsExtension.ParentIndex<RecentSnapshotSettingsKey>(id)).SetEntry(
        new RecentSnapshotModulesKey2
        {
          Modules = string.Join(",", recentSnapshotInfo.Modules.Select(path => path.FullPath)),
        });

      mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotSettingsKey>(id).SetEntry(recentSnapshot);
      mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotIndexFilePathSettingsKey>(snapshotPath.FullPath).SetEntry(new RecentSnapshotIndexFilePathSettingsKey() { RecentSnapshotId = id });

      // The flush goes through ExecuteOrQueue, so it may run later than this return;
      // UpdateSnapshotProperties flushes directly.
      myThreading.ExecuteOrQueue(myLifetime, $"AddSnapshot-{name}", () => mySnapshotsLiveFile.Flush());
      return recentSnapshot;
    }

    /// <summary>
    /// Updates the entry of a snapshot that is opened again. It throws when no entry can be found
    /// for the path, and it does nothing for entries already marked ShouldBeRemoved.
    /// </summary>
    private void UpdateSnapshotProperties(FileSystemPath snapshotPath, DateTime? lastOpenedDate, FileSystemPath unpackedSnapshotPath)
    {
      if (!TryLoadSnapshotSettings(snapshotPath, out var snapshotKey, out var snapshotEntry))
      {
        throw new ArgumentException($"Cannot update last access date due to additional recent snapshot data cannot be found for path '{snapshotPath}'. This could be due to an error while saving the snapshot. Try restarting dotTrace Home and try again.");
      }

      if (snapshotEntry.ShouldBeRemoved)
      {
        return;
      }

      // A missing lastOpenedDate is replaced by the current UTC time.
      snapshotEntry.LastAccessDateUtc = lastOpenedDate ?? DateTime.UtcNow;
      snapshotEntry.ShowInList = true;
      snapshotEntry.UnpackedIndexFilePath = unpackedSnapshotPath ?? FileSystemPath.Empty;
      FixRecentSnapshotId(snapshotEntry);
      snapshotKey.SetEntry(snapshotEntry);

      mySnapshotsLiveFile.Flush();
    }

    /// <summary>
    /// Resolves a path to its snapshot key and entry on the main thread. An entry keyed directly by
    /// the path is taken first, and a path-to-id key then replaces it with the entry for that id.
    /// If the id has no entry, the stale path key is deleted and false is returned.
    /// </summary>
    private bool TryLoadSnapshotSettings(FileSystemPath snapshotPath, out IIndexedKey<RecentSnapshotSettingsKey> snapshotKey, out RecentSnapshotSettingsKey snapshotEntry)
    {
      snapshotKey = null;
      snapshotEntry = null;

      myThreading.AssertMainThread();

      if (!ContainsSnapshot(snapshotPath))
      {
        return false;
      }

      if (mySnapshotsLiveFile.IsIndexedKeyDefined<RecentSnapshotSettingsKey>(snapshotPath.FullPath))
      {
        snapshotKey = mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotSettingsKey>(snapshotPath.FullPath);
        snapshotEntry = snapshotKey.GetEntry();
      }

      if (mySnapshotsLiveFile.IsIndexedKeyDefined<RecentSnapshotIndexFilePathSettingsKey>(snapshotPath.FullPath))
      {
        var snapshotIdKey = mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotIndexFilePathSettingsKey>(snapshotPath.FullPath);
        var snapshotId = snapshotIdKey.GetEntry().RecentSnapshotId;
        if (!TryLoadSnapshotSettingsById(snapshotId, out snapshotKey, out snapshotEntry))
        {
          snapshotIdKey.Delete();
          return false;
        }
      }

      return snapshotKey != null && snapshotEntry != null;
    }

    /// <summary>
    /// Finds the entry by id, or returns false with both outputs null when no key has that id.
    /// </summary>
    private bool TryLoadSnapshotSettingsById(string snapshotId, out IIndexedKey<RecentSnapshotSettingsKey> snapshotKey, out RecentSnapshotSettingsKey snapshotEntry)
    {
      snapshotKey = null;
      snapshotEntry = null;

      myThreading.AssertMainThread();

      if (!ContainsSnapshotById(snapshotId))
      {
        return false;
      }

      snapshotKey = mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotSettingsKey>(snapshotId);
      snapshotEntry = snapshotKey.GetEntry();

      return snapshotKey != null && snapshotEntry != null;
    }

    /// <summary>
    /// Wraps ReadLiveSnapshot so that a failure is logged and gives null, letting
    /// LoadStoredSnapshots skip that entry.
    /// </summary>
    private LiveRecentSnapshot TryReadLiveSnapshot(
      IIndexedKey<RecentSnapshotSettingsKey> indexedKey,
      RecentSnapshotSettingsKey settingsKey,
      ProfileConfiguration configuration)
    {
      return myLogger.Catch(() => ReadLiveSnapshot(myLifetime, indexedKey, settingsKey, configuration));
    }

    /// <summary>
    /// Builds a snapshot from values copied out of the entry, so it does not follow later writes to
    /// the file. The id falls back to the index path when empty, and modules are read only when the
    /// snapshot asks for them.
    /// </summary>
    private RecentSnapshot ReadSnapshot(RecentSnapshotSettingsKey settingsKey, ProfileConfiguration configuration)
    {
      var recentSnapshot = new RecentSnapshot(() => ReadModules(settingsKey))
      {
        Id = string.IsNullOrEmpty(settingsKey.Id) ? settingsKey.IndexFilePath.FullPath : settingsKey.Id,
        Name = new Property<string>(nameof(RecentSnapshot.Name), settingsKey.Name).EnsureReadonly(ourReadonlyToken),
        IndexFilePath = new Property<FileSystemPath>(nameof(RecentSnapshot.IndexFilePath), settingsKey.IndexFilePath).EnsureReadonly(ourReadonlyToken),
        UnpackedIndexFilePath = new Property<FileSystemPath>(nameof(RecentSnapshot.UnpackedIndexFilePath), settingsKey.UnpackedIndexFilePath).EnsureReadonly(ourReadonlyToken),
        IsFavorite = new Property<bool>(nameof(RecentSnapshot.IsFavorite), settingsKey.IsFavorite).EnsureReadonly(ourReadonlyToken),
        LastAccessDate = new Property<DateTime>(nameof(RecentSnapshot.LastAccessDate), settingsKey.LastAccessDateUtc).EnsureReadonly(ourReadonlyToken),
        ShowInList = new Property<bool>(nameof(RecentSnapshot.ShowInList), settingsKey.ShowInList).EnsureReadonly(ourReadonlyToken),
        ShouldBeRemoved = new Property<bool>(nameof(RecentSnapshot.ShouldBeRemoved), settingsKey.ShouldBeRemoved).EnsureReadonly(ourReadonlyToken),
        IsTemporary = new Property<bool>(nameof(RecentSnapshot.IsTemporary), IsTemporary(settingsKey.IndexFilePath, settingsKey.State)).EnsureReadonly(ourReadonlyToken),
        StartTimeUtc = settingsKey.StartTimeUtc,
        EndTimeUtc = settingsKey.EndTimeUtc,
        ProcessName = settingsKey.ProcessName,
        CommandLine = settingsKey.CommandLine,
        Configuration = configuration,
      };

      // An entry with no stored access date shows its start time instead; this only changes the
      // returned object.
      if (settingsKey.LastAccessDateUtc == default(DateTime))
      {
        recentSnapshot.LastAccessDate.Value = recentSnapshot.StartTimeUtc;
      }

      return recentSnapshot;
    }

    /// <summary>
    /// Builds a snapshot whose properties are bound to the stored key for the life of its own
    /// sub-lifetime, so writes to the file show up in it. Size and file existence are worked out
    /// off the main thread and come back through a data pipe. The first result marks it initialized
    /// and reports it through Changed.
    /// </summary>
    private LiveRecentSnapshot ReadLiveSnapshot(
      Lifetime snapshotLifetime, 
      IIndexedKey<RecentSnapshotSettingsKey> indexedKey, 
      RecentSnapshotSettingsKey settingsKey,
      ProfileConfiguration configuration)
    {
      myThreading.AssertMainThread();

      // The sub-lifetime is handed to the snapshot, and all of its property bindings and
      // subscriptions end with it.
      var lifetimeDefinition = snapshotLifetime.CreateSubLifetimeDefinition(
        $"Recent snapshot {settingsKey.IndexFilePath}");
      var snapshotAccessLifetime = lifetimeDefinition.Lifetime;

      // The pipe's lifetime comes from the component lifetime, not from snapshotLifetime.
      var pipeLifetime = myLifetime.CreateDataPipeLifetime();

      var signalController = DataProviders.CreateSignal();
      var refreshProvider = signalController.ToProvider();
      var rawIndexFilePath = indexedKey.GetProperty(@_ => @_.IndexFilePath, snapshotAccessLifetime);
      var indexFilePathProvider = rawIndexFilePath.ToDataProvider();
      var rawUnpackedIndexFilePath = indexedKey.GetProperty(@_ => @_.UnpackedIndexFilePath, snapshotAccessLifetime);
      var unpackedIndexFilePathProvider = rawUnpackedIndexFilePath.ToDataProvider();

      // A refresh signal or a change to either path sends the index path to the thread pool. There
      // size and existence are computed, with exceptions caught and ignored; results equal to the
      // last ones are dropped, and the rest return to the main thread. The refresh value is not
      // used and only triggers the step.
      var pathSizeChangedPipe = refreshProvider
        .Combine(indexFilePathProvider, unpackedIndexFilePathProvider, (_, indexPath, unpackedPath) => (indexPath, unpackedPath))
        .SwitchToThreadPool(pipeLifetime, default(UpdateValueLogic))
        .Transform(paths => (
              Size: myLogger.CatchIgnore(() => RecentSnapshot.CalculateSize(paths.Item1)),
              IsIndexFileExists: myLogger.CatchIgnore(() => RecentSnapshot.IndexFileExists(paths.Item1))
            ))
        .SkipIfEquals()
        .SwitchToMainThread(false);

      var size = pathSizeChangedPipe
        .Transform(c => c.Size)
        .ToProperty(snapshotAccessLifetime, nameof(LiveRecentSnapshot.Size), ourReadonlyToken)
        .EnsureReadonly(ourReadonlyToken);

      var isIndexFileExists = pathSizeChangedPipe
        .Transform(c => c.IsIndexFileExists)
        .ToProperty(snapshotAccessLifetime, nameof(LiveRecentSnapshot.IsIndexFileExists), ourReadonlyToken)
        .EnsureReadonly(ourReadonlyToken);

      var state = indexedKey.GetProperty(@_ => @_.State, snapshotAccessLifetime);
      var isTemporary = new Property<bool>($"{nameof(RecentSnapshot)}.{nameof(RecentSnapshot.IsTemporary)}").EnsureReadonly(ourReadonlyToken);
      // IsTemporary is recomputed whenever either the index path or the stored State changes.
      rawIndexFilePath.CombineCustom(state, $"{nameof(RecentSnapshot)}.{nameof(RecentSnapshot.IsTemporary)}", IsTemporary).FlowIntoReadonly(snapshotAccessLifetime, isTemporary, ourReadonlyToken);

      var isInitialized = new Property<bool>($"{nameof(RecentSnapshot)}.{nameof(LiveRecentSnapshot.IsInitialized)}").EnsureReadonly(ourReadonlyToken);
      var snapshot = new LiveRecentSnapshot(lifetimeDefinition, () => ReadModules(settingsKey), signalController, isInitialized)
      {
        Id = string.IsNullOrEmpty(settingsKey.Id) ? settingsKey.IndexFilePath.FullPath : settingsKey.Id,
        Name = indexedKey.GetProperty(@_ => @_.Name, snapshotAccessLifetime),
        IndexFilePath = rawIndexFilePath,
        UnpackedIndexFilePath = rawUnpackedIndexFilePath,
        IsFavorite = indexedKey.GetProperty(@_ => @_.IsFavorite, snapshotAccessLifetime),
        LastAccessDate = indexedKey.GetProperty(@_ => @_.LastAccessDateUtc, snapshotAccessLifetime),
        ShowInList = indexedKey.GetProperty(@_ => @_.ShowInList, snapshotAccessLifetime),
        ShouldBeRemoved = indexedKey.GetProperty(@_ => @_.ShouldBeRemoved, snapshotAccessLifetime),
        Size = size,
        IsIndexFileExists = isIndexFileExists,
        IsTemporary = isTemporary,
        StartTimeUtc = settingsKey.StartTimeUtc,
        EndTimeUtc = settingsKey.EndTimeUtc,
        ProcessName = settingsKey.ProcessName,
        CommandLine = settingsKey.CommandLine,
        Configuration = configuration,
      };

      // Each pipe result, deferred by a zero delay, marks the snapshot initialized and, if Changed
      // exists, reports it as an updated snapshot.
      pathSizeChangedPipe.DeferUpdate(default(TimeSpan)).Subscribe(snapshotAccessLifetime, (c, e) =>
      {
        isInitialized.SetValue(true, ourReadonlyToken);
        myChangedSignal?.Fire(new RecentSnapshotStorageChange(new[] { snapshot }, Enumerable.Empty<LiveRecentSnapshot>(), Enumerable.Empty<string>()));
      });

      // Raising the signal once starts the first size and existence computation.
      signalController.Raise();

      if (settingsKey.LastAccessDateUtc == default(DateTime))
      {
        snapshot.LastAccessDate.Value = snapshot.StartTimeUtc;
      }

      return snapshot;
    }

    /// <summary>
    /// Modules are read by id, so the entry's Id must be set for its child keys to be found.
    /// </summary>
    private IEnumerable<string> ReadModules(RecentSnapshotSettingsKey settingsKey)
    {
      return ReadModules(settingsKey.Id);
    }

    /// <summary>
    /// Reads every module child key under the snapshot's id and splits each value on commas,
    /// dropping empty parts; "a.dll,,b.dll" gives "a.dll" and "b.dll". It runs lazily, each time
    /// the result is enumerated.
    /// </summary>
    private IEnumerable<string> ReadModules(string recentSnapshotId)
    {
      var index = SettingsExtension.ParentIndex<RecentSnapshotSettingsKey>(recentSnapshotId);
      foreach (var modules in mySnapshotsLiveFile.GetAllEntries<RecentSnapshotModulesKey2>(index, false))
      {
        foreach (var module in modules.Modules.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
          yield return module;
        }
      }
    }

    /// <summary>
    /// Temporary and Saved states decide directly. For None, the snapshot counts as temporary when
    /// its file lies under the current snapshot store or any old store, and exceptions in that
    /// check are caught silently. None with no settings provider throws, and a null path is never
    /// temporary.
    /// </summary>
    private bool IsTemporary(FileSystemPath filePath, RecentSnapshotState state)
    {
      if (filePath == null)
      {
        return false;
      }

      return state switch 
      {
        RecentSnapshotState.Temporary => true,
        RecentSnapshotState.Saved => false,
        RecentSnapshotState.None => myStorageSettings != null
          ? myLogger.CatchSilent(() => IsFileInFolder(filePath, myStorageSettings.CurrentSnapshotsStore.Value) ||
                                       myStorageSettings.OldStorePaths.Value.Any(store => IsFileInFolder(filePath, store)))
          : throw new ArgumentNullException(),
        _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
      };
    }

    /// <summary>
    /// Compares against every ancestor folder, so a file in store/sub/s.dtp is inside store too.
    /// </summary>
    private bool IsFileInFolder(FileSystemPath filePath, FileSystemPath folderPath)
    {
      if (filePath == null)
      {
        return false;
      }

      return filePath.GetParentDirectories().Any(folder => folder == folderPath);
    }

    /// <summary>
    /// Only updates that touch ShowInList or State count, which keeps property writes such as name
    /// or access-date changes from rebuilding snapshots in the change handler.
    /// </summary>
    private bool HasInterestedChange(SettingsStoreChangeArgs.SettingsKeyInstance arg)
    {
      string[] interestedProperties =
      {
        nameof(RecentSnapshotSettingsKey.ShowInList),
        nameof(RecentSnapshotSettingsKey.State)
      };
      return arg.Entries.Any(entry => interestedProperties.Contains(entry.SettingsEntry.LocalName));
    }

    private ProfileConfiguration TryReadProfileConfiguration(string xml)
    {
      return myConfigurationDeserializer.TryDeserializeProfileConfiguration(xml);
    }

    private const string ModelFileRelativePath = @"dotTrace";
    /// <summary>
    /// The file is "fileName.model", or "fileName.namePrefix.model" when a prefix is given, inside
    /// the dotTrace folder of the host folder.
    /// </summary>
    private static FileSystemPath GetModelFilePath(HostInfo hostInfo, [Localizable(false)] string fileName, string namePrefix = null)
    {
      if (hostInfo == null) throw new ArgumentNullException(nameof(hostInfo));
      if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));
      var relativePath = RelativePath.Parse(ModelFileRelativePath);
      if(string.IsNullOrEmpty(namePrefix))
        relativePath = relativePath / $"{fileName}.model";
      else
        relativePath = relativePath / $"{fileName}.{namePrefix}.model";
      return CompanyGlobalHostFolderLocations.GetHostFolder(hostInfo) / relativePath;
    }

    /// <summary>
    /// Entries without an id take their index file's full path as the id, the same fallback
    /// ReadSnapshot and ReadLiveSnapshot use.
    /// </summary>
    private void FixRecentSnapshotId(RecentSnapshotSettingsKey snapshotSettingsKey)
    {
      if (string.IsNullOrEmpty(snapshotSettingsKey.Id))
      {
        snapshotSettingsKey.Id = snapshotSettingsKey.IndexFilePath.FullPath;
      }
    }

    /// <summary>
    /// Deletes the key and returns true when the entry is null, has no path or an extension-less
    /// path, has no id while its path already has a path-to-id key, or sits under an empty index.
    /// </summary>
    private bool CleanupRecentSnapshot(IIndexedKey<RecentSnapshotSettingsKey> indexedKey, RecentSnapshotSettingsKey entry)
    {
      if (entry == null || entry.IndexFilePath == null || string.IsNullOrEmpty(entry.IndexFilePath.ExtensionNoDot))
      {
        indexedKey.Delete();
        return true;
      }

      if (string.IsNullOrEmpty(entry.Id) && 
          mySnapshotsLiveFile.IsIndexedKeyDefined<RecentSnapshotIndexFilePathSettingsKey>(entry.IndexFilePath.FullPath))
      {
        indexedKey.Delete();
        return true;
      }

      if (string.IsNullOrEmpty(indexedKey.GetIndex<string>()))
      {
        indexedKey.Delete();
        return true;
      }

      return false;
    }

    /// <summary>
    /// Repairs the loaded entries in three passes, deleting bad keys from the file and from
    /// snapshotInfos. It first drops broken entries, then drops duplicates that share an index
    /// path, then completes the rest: each gets a missing path-to-id key, has its modules moved
    /// into the current key type and has its unpacked path filled in.
    /// </summary>
    private void CleanupRecentSnapshots(List<(IIndexedKey<RecentSnapshotSettingsKey> IndexedKey, RecentSnapshotSettingsKey Entry, ProfileConfiguration Configuration)> snapshotInfos, HashSet<string> recentSnapshotIndexFilePathSettingsKeys)
    {
      // Iterates over a copy because matching items are removed from snapshotInfos inside the
      // loop.
      foreach (var info in snapshotInfos.ToArray())
      {
        // A null entry, a null path or a path with no extension cannot be shown or located, so its
        // key is deleted.
        if (info.Item2 == null || info.Item2.IndexFilePath == null || string.IsNullOrEmpty(info.Item2.IndexFilePath.ExtensionNoDot))
        {
          info.Item1.Delete();
          snapshotInfos.Remove(info);
        }

        if (string.IsNullOrEmpty(info.Item1.GetIndex<string>()))
        {
          info.Item1.Delete();
          snapshotInfos.Remove(info);
        }
      }

      // Among entries sharing one index path, the first with a non-empty id is kept and the rest
      // are deleted. For ids "", "x" and "y" on one path, "x" stays. A group where no entry has an
      // id keeps all of them, because the default tuple has only nulls.
      foreach (var group in snapshotInfos.GroupBy(c => c.Entry.IndexFilePath).Where(c => !c.IsSingle()).ToArray())
      {
        var defaultTuple = group.FirstOrDefault(c => !string.IsNullOrEmpty(c.Entry.Id));
        var (key, entry, config) = defaultTuple;
        if (key == null && entry == null && config == null)
        {
          continue;
        }

        foreach (var tuple in group.ToArray())
        {
          (key, entry, config) = tuple;

          var (defaultKey, defaultEntry, defaultConfig) = defaultTuple;
          if (key == defaultKey && entry == defaultEntry && config == defaultConfig)
          {
            continue;
          }

          tuple.Item1.Delete();
          snapshotInfos.Remove(tuple);
        }
      }

      // Every survivor now has a non-null entry with an index path, so entry.IndexFilePath can be
      // used without checks.
      foreach (var (key, entry, _) in snapshotInfos)
      {
        // Adds the path-to-id key for entries that had only the id-keyed entry, so that path
        // lookups and ContainsSnapshot find them.
        if (!recentSnapshotIndexFilePathSettingsKeys.Contains(entry.IndexFilePath.FullPath))
        {
          var modulesEntity = mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotIndexFilePathSettingsKey>(entry.IndexFilePath.FullPath);
          var modulesEntry = modulesEntity.GetEntry();
          modulesEntry.RecentSnapshotId = entry.Id;
          modulesEntity.SetEntry(modulesEntry);
        }

        FixModules(key, entry);
        FixModules2(entry);
        FixUnpackedIndexFilePath(key, entry);
      }
    }
    
    /// <summary>
    /// Replaces a null unpacked path with Empty and writes the entry back; entries that already
    /// have a value are not rewritten.
    /// </summary>
    private static void FixUnpackedIndexFilePath(IIndexedKey<RecentSnapshotSettingsKey> snapshotKey, RecentSnapshotSettingsKey settingsKey)
    {
      if (settingsKey.UnpackedIndexFilePath == null)
      {
        settingsKey.UnpackedIndexFilePath = FileSystemPath.Empty;
        snapshotKey.SetEntry(settingsKey);
      }
    }

    /// <summary>
    /// Moves an old comma-joined module list stored on the entry into a new child key under the
    /// entry's id, then clears it on the entry, so ReadModules finds it.
    /// </summary>
    private void FixModules(IIndexedKey<RecentSnapshotSettingsKey> snapshotKey, RecentSnapshotSettingsKey settingsKey)
    {
      if (string.IsNullOrEmpty(settingsKey.Modules))
      {
        return;
      }

      mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotModulesKey2>(GuidIndex.NewGuid(), SettingsExtension.ParentIndex<RecentSnapshotSettingsKey>(settingsKey.Id)).SetEntry(
        new RecentSnapshotModulesKey2
        {
          Modules = settingsKey.Modules
        });

      settingsKey.Modules = string.Empty;
      snapshotKey.SetEntry(settingsKey);
    }

    /// <summary>
    /// Gathers the modules of the old one-module-per-key children into a set, which removes
    /// duplicates, and deletes those keys. It then writes a single comma-joined child key, but only
    /// when at least one module was found.
    /// </summary>
    private void FixModules2(RecentSnapshotSettingsKey snapshotEntry)
    {
      var modules = new HashSet<string>();

      var index = SettingsExtension.ParentIndex<RecentSnapshotSettingsKey>(snapshotEntry.Id);
      foreach (var entry in mySnapshotsLiveFile.GetAllEntries<RecentSnapshotModulesKey>(index, false))
      {
        modules.Add(entry.Module);
      }

      foreach (var key in mySnapshotsLiveFile.GetAllKeys<RecentSnapshotModulesKey>(index))
      {
        key.Delete();
      }

      if (!modules.IsEmpty())
      {
        mySnapshotsLiveFile.CreateIndexedKey<RecentSnapshotModulesKey2>(GuidIndex.NewGuid(), SettingsExtension.ParentIndex<RecentSnapshotSettingsKey>(snapshotEntry.Id)).SetEntry(
          new RecentSnapshotModulesKey2
          {
            Modules = string.Join(",", modules)
          });
      }
    }
  }
}
