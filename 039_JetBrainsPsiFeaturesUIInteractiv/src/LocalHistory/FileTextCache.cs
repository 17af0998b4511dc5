/*
 * Keeps a persistent copy of the last known text of each project file, keyed by lowercased full
 * path, so that a file's new text can be compared with what it held before. When local history is
 * on, a background AsyncCacheUpdater rescans every project file. It drops entries for files that
 * are no longer in the solution and collects text that changed on disk, and OnRescanFinished
 * registers those changes as one combined history item. Between rescans, Execute reacts to project
 * model changes: it stores new text, writes generated-file markers or moves entries when files
 * move. While a rescan runs, map writes from Execute and UpdateStoredText are queued in myQueue
 * and replayed once it finishes, and map access in these methods happens under myLock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.changes;
using JetBrains.Application.PersistentMap;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Combined;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Textual;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.Logging;
using JetBrains.Util.PersistentMap;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
    [SolutionComponent]
    public class FileTextCache : IFileTextCache, IChangeProvider
    {
        private const string MAP_ID = "FileTextCache";
        /// <summary>
        /// Maps MakeKey output to the cached entry; it is obtained under the MAP_ID name, with keys
        /// marshalled as Unicode strings and values by FileTextInfoMarshaller.
        /// </summary>
        private readonly OptimizedPersistentSortedMap<string, FileTextInfo> myPersistentMap;
        private readonly LocalHistoryListeningService myListeningService;

        /// <summary>
        /// Map writes deferred while myIsRescanning is set; OnRescanFinished runs them in order and
        /// clears the list, both under lock(myQueue).
        /// </summary>
        private readonly List<Action> myQueue;
        private readonly ISolution mySolution;
        private readonly IShellLocks myLocks;
        private readonly Lifetime myLifetime;
        /// <summary>
        /// Live setting: switching it on starts a rescan, and the updater's base class is given a
        /// condition that reads it so that switching it off interrupts a running rescan.
        /// </summary>
        private readonly IProperty<bool> myLocalHistoryEnabledProperty;
        /// <summary>
        /// Files larger than this many bytes are neither read nor stored; the value is read once in
        /// the constructor, so later edits of the setting do not reach this instance.
        /// </summary>
        private readonly int myMaxFileSize;
        private SpinWaitLock myLock;
        [CanBeNull] private ExternalTextualHistoryProvider myExternalProvider;
        /// <summary>
        /// Set by ScheduleCacheUpdate and cleared by OnRescanFinished; while true, map writes from
        /// Execute and UpdateStoredText go to myQueue instead of running at once.
        /// </summary>
        private bool myIsRescanning;

        [CanBeNull]
        private ExternalTextualHistoryProvider ExternalProvider
        {
            get
            {
                // Resolved on first use and reused once found.
                return myExternalProvider ??
                       (myExternalProvider = mySolution.GetComponent<ExternalTextualHistoryProvider>());
            }
        }

        protected FileTextCache()
        {
        }

        public FileTextCache(
            Lifetime lifetime,
            IPersistentIndexManager persistentIndexManager,
            IShellLocks locks,
            ISolution solution,
            DocumentManager documentManager,
            ChangeManager changeManager,
            ISettingsStore settingsStore,
            LocalHistoryListeningService listeningService)
        {
            myPersistentMap = persistentIndexManager
                .GetPersistentMap(lifetime, MAP_ID, UnsafeMarshallers.UnicodeStringMarshaller,
                    new FileTextInfoMarshaller());

            myLocks = locks;
            myLifetime = lifetime;
            mySolution = solution;
            myLock = new SpinWaitLock();
            myListeningService = listeningService;

            var settings = settingsStore.BindToContextLive(lifetime,
                ContextRange.Smart(solution.ToDataContext()));

            myLocalHistoryEnabledProperty = settings.GetValueProperty(lifetime, (LocalHistorySettingsKey key) =>
                key.LocalHistoryIsEnabled);
            myMaxFileSize = settings.GetValue((LocalHistorySettingsKey key) => key.MaxTrackedFileSize);

            // Execute looks up the solution's ProjectModelChange in the change map it receives;
            // the dependencies tie this provider to the solution and to the document manager's
            // change provider.
            changeManager.RegisterChangeProvider(this);
            changeManager.AddDependency(this, documentManager.ChangeProvider);
            changeManager.AddDependency(this, solution);

            myQueue = new List<Action>();

            // An initial rescan starts only if local history is already on, with an empty change
            // list and no processed files.
            if (myLocalHistoryEnabledProperty.Value)
                ScheduleCacheUpdate(new List<Tuple<IProjectFile, string[], string[]>>(), new JetHashSet<string>());

            myLocalHistoryEnabledProperty.Change.Advise(lifetime, args =>
            {
                // Only a switch to true starts a rescan, queued through ReentrancyGuard rather
                // than run inside the change handler; a switch to false needs nothing here.
                if (!args.HasNew) return;
                if (args.New)
                    ReentrancyGuard.Current.Queue("FileTextCache.ScheduleCacheUpdate",
                        () =>
                            ScheduleCacheUpdate(new List<Tuple<IProjectFile, string[], string[]>>(),
                                new JetHashSet<string>()));
            });
        }


        /// <summary>
        /// One cache entry: Contents is null for generated files, whose text is not kept; TimeStamp
        /// is the file's last write time in UTC where the writer sets it.
        /// </summary>
        private class FileTextInfo
        {
            [CanBeNull] public string Contents;
            public bool IsGenerated;
            public DateTime TimeStamp;
        }

        private class FileTextInfoMarshaller : IUnsafeMarshaller<FileTextInfo>
        {
            /// <summary>
            /// Writes TimeStamp, then IsGenerated, then Contents only for non-generated entries;
            /// Unmarshal must read the fields in this same order.
            /// </summary>
            public void Marshal(UnsafeWriter writer, FileTextInfo value)
            {
                writer.Write(value.TimeStamp);
                writer.Write(value.IsGenerated);
                if (!value.IsGenerated)
                    writer.Write(value.Contents);
            }

            public FileTextInfo Unmarshal(UnsafeReader reader)
            {
                var timeStamp = reader.ReadDateTime();
                var isGenerated = reader.ReadBool();
                string contents = null;
                // Generated entries carry no text in the stream, so Contents stays null.
                if (!isGenerated) contents = reader.ReadString();
                return new FileTextInfo {TimeStamp = timeStamp, IsGenerated = isGenerated, Contents = contents};
            }
        }


        /// <summary>
        /// Background rescan run as an interruptable read activity; Work does the scan, Finish
        /// reports results and OnInterrupt may restart it.
        /// </summary>
        private class AsyncCacheUpdater : InterruptableReadActivity
        {
            private readonly int myMaxFileSize;
            private readonly FileTextCache myCache;

            private readonly OptimizedPersistentSortedMap<string, FileTextInfo> myPersistentMap;
            private SpinWaitLock myLock;
            private readonly ISolution mySolution;
            /// <summary>
            /// Tuples of project file, old lines and new lines for files whose text on disk differs
            /// from the stored text; a restarted run receives the same list, so collected changes
            /// are kept.
            /// </summary>
            private readonly IList<Tuple<IProjectFile, string[], string[]>> myExternalChanges;
            /// <summary>
            /// Keys already handled; passing the same set to a restarted run makes it skip them.
            /// </summary>
            private readonly JetHashSet<string> myFilesAlreadyProcessed;

            public AsyncCacheUpdater(Lifetime lifetime,
                IShellLocks shellLocks,
                ISolution solution,
                OptimizedPersistentSortedMap<string, FileTextInfo> map,
                SpinWaitLock @lock,
                FileTextCache cache,
                int maxFileSize,
                IList<Tuple<IProjectFile, string[], string[]>> externalChanges,
                JetHashSet<string> filesAlreadyProcessed)
                : base(lifetime, shellLocks, () => !cache.myLocalHistoryEnabledProperty.Value)
            {
                mySolution = solution;
                myPersistentMap = map;
                myLock = @lock;
                myCache = cache;
                myExternalChanges = externalChanges;
                myMaxFileSize = maxFileSize;
                myFilesAlreadyProcessed = filesAlreadyProcessed;
            }

            protected override string ThreadName
            {
                get { return "FileTextCacheUpdate"; }
            }

            protected override void Start()
            {
                //do nothing
            }

            protected override void Work()
            {
                Rescan();
            }

            protected override void Finish()
            {
                // Hands the collected changes to the cache, which registers them and replays
                // queued writes.
                myCache.OnRescanFinished(myExternalChanges);
            }

            protected override void OnInterrupt()
            {
                // After an interrupt the rescan restarts only if local history is still on,
                // reusing the change list and processed set so work resumes where it stopped.
                if (myCache.myLocalHistoryEnabledProperty.Value)
                    myCache.ScheduleCacheUpdate(myExternalChanges, myFilesAlreadyProcessed);
            }

            private void Rescan()
            {
                // Removals are collected first and applied after the loop, since the map's Keys
                // are being enumerated.
                var toRemove = new List<string>();
                myLock.Enter();
                try
                {
                    foreach (var key in myPersistentMap.Keys)
                    {
                        // Lets the activity stop here when interrupted; the finally below still
                        // releases the lock.
                        InterruptableActivityCookie.CheckAndThrow(null);

                        var path = FileSystemPath.TryParse(key, FileSystemPathInternStrategy.GENERAL);
                        // Only entries whose file still exists on disk but matches no project file
                        // are dropped; unparsable keys and missing files keep their entries.
                        if (path.IsEmpty || !path.ExistsFile) continue;

                        var projectFile = mySolution.FindProjectItemsByLocation(path).OfType<IProjectFile>().FirstOrDefault();
                        if (projectFile == null)
                        {
                            toRemove.Add(key);
                        }
                    }

                    foreach (var key in toRemove)
                    {
                        myPersistentMap.Remove(key);
                    }

                    // Second pass: refresh entries for every file of every project.
                    foreach (var projectFile in mySolution.GetAllProjects().SelectMany(a => a.GetAllProjectFiles()))
                    {
                        InterruptableActivityCookie.CheckAndThrow(null);

                        var key = MakeKey(projectFile.Location);

                        // Each key is handled at most once across interrupted and resumed runs,
                        // even when it is then skipped below.
                        if (myFilesAlreadyProcessed.Contains(key))
                            continue;

                        myFilesAlreadyProcessed.Add(key);
                        // Files whose language type is not a KnownProjectFileType are not cached.
                        if (!(projectFile.LanguageType is KnownProjectFileType))
                            continue;

                        FileInfo info;
                        DateTime timeStamp;

                        try
                        {
                            info = new FileInfo(projectFile.Location.FullPath);
                            // Missing files and files over myMaxFileSize bytes are skipped; errors
                            // while reading file info are logged and that file skipped.
                            if (!info.Exists || info.Length > myMaxFileSize)
                                continue;
                        }
                        catch (Exception ex)
                        {
                            Logger.LogExceptionSilently(ex);
                            continue;
                        }

                        timeStamp = info.LastWriteTimeUtc;
                        var wasStored = myPersistentMap.TryGetValue(key, out var value);
                        // An entry at least as new as the file's last write time is current:
                        // stored time T with a write time of T or earlier means the file is not
                        // read.
                        if (wasStored && value.TimeStamp >= timeStamp)
                            continue;

                        //try to load contents, generated files are handled differently
                        var isGenerated = LocalHistoryUtil.IsGeneratedFile(projectFile);
                        // Generated files get a marker entry with no text, so no text comparison
                        // is done for them here.
                        if (isGenerated)
                        {
                            myPersistentMap[key] = new FileTextInfo {IsGenerated = true, Contents = null};
                            continue;
                        }

                        try
                        {
                            string contents;
                            using (var fileStream =
                                projectFile.Location.OpenStream(FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                var reader = new StreamReader(fileStream);
                                contents = reader.ReadToEnd();
                            }

                            // A change is recorded only when earlier text exists and differs;
                            // splitting with int.MaxValue keeps every line of the file.
                            if (wasStored && value.Contents != null && value.Contents != contents)
                            {
                                var oldText = StringUtil.SplitByNewLine(value.Contents, int.MaxValue);
                                var newText = StringUtil.SplitByNewLine(contents, int.MaxValue);
                                // Old and new lines go into the list that Finish passes to
                                // OnRescanFinished.
                                myExternalChanges.Add(
                                    new Tuple<IProjectFile, string[], string[]>(
                                        projectFile, oldText, newText));
                                myPersistentMap[key] = new FileTextInfo {IsGenerated = false, Contents = contents};
                            }
                            else
                            {
                                // The key is missing, its text is the same, or its value has no
                                // text, as with a generated marker: the entry is written with the
                                // file's time.
                                myPersistentMap[key] = new FileTextInfo {TimeStamp = timeStamp, IsGenerated = false, Contents = contents};
                            }
                        }
                        catch (Exception ex)
                        {
                            // A read failure is logged and the file's entry is left as it was.
                            Logger.LogExceptionSilently(ex);
                        }
                    }
                }
                finally
                {
                    myLock.Exit();
                }
            }
        }


#region public stuff
        /// <summary>
        /// Change-provider callback: for each project file in the solution's change that exists on
        /// disk and is within the size limit, it stores a generated marker, re-reads an added or
        /// externally changed file, or moves the entry of a moved file; it returns null on every
        /// path.
        /// </summary>
        public virtual object Execute(IChangeMap changeMap)
        {
            if (!myLocalHistoryEnabledProperty.Value)
                return null;

            var change = changeMap.GetChange(mySolution) as ProjectModelChange;
            if (change == null)
                return null;

            // Opening or closing a solution, or the listening service saying not to listen,
            // produces no updates.
            if (change.IsOpeningSolution || change.IsClosingSolution || !myListeningService.ShouldListenToChanges)
                return null;

            change.VisitItemDeltasRecursively(itemChange =>
            {
                //skip processing it, when it's not a file or not saved on disk
                if (!(itemChange.ProjectItem is IProjectFile projectFile))
                    return;

                var fileInfo = new FileInfo(projectFile.Location.FullPath);
                // The existence test comes first, so Length is read only for a file that exists.
                if (!File.Exists(projectFile.Location.FullPath) || fileInfo.Length > myMaxFileSize)
                    return;

                var timeStamp = fileInfo.LastWriteTimeUtc;
                var isGeneratedFile = LocalHistoryUtil.IsGeneratedFile(projectFile);
                if (isGeneratedFile)
                {
                    // The key and time stamp are taken now, so a queued action writes the values
                    // seen at this change.
                    var fileKey = MakeKey(projectFile.Location);
                    Action action = () =>
                    {
                        myLock.Enter();
                        try
                        {
                            myPersistentMap[fileKey] = new FileTextInfo {TimeStamp = timeStamp, IsGenerated = true, Contents = null};
                        }
                        finally
                        {
                            myLock.Exit();
                        }
                    };
                    // During a rescan the write is queued for OnRescanFinished; otherwise it runs
                    // now.
                    if (myIsRescanning)
                        lock (myQueue)
                            myQueue.Add(action);
                    else
                        action();
                    return;
                }

                if (itemChange.IsAdded || itemChange.IsContentsExternallyChanged)
                {
                    string fileText;
                    try
                    {
                        using (var fileStream = projectFile.Location.OpenStream(FileMode.Open, FileAccess.Read,
                            FileShare.Read))
                        {
                            var reader = new StreamReader(fileStream);
                            fileText = reader.ReadToEnd();
                            reader.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogExceptionSilently(e);
                        return;
                    }

                    // Empty text is not stored, so an empty file leaves any earlier entry
                    // unchanged.
                    if (fileText.Length > 0)
                        UpdateStoredText(projectFile, fileText, timeStamp);
                }
                else if (itemChange.IsMovedIn || itemChange.IsMovedOut)
                {
                    // The entry follows the file from the old path's key to the new one; ChangeKey
                    // leaves the map alone if the new key is already present.
                    var oldKey = MakeKey(itemChange.OldLocation);
                    var newKey = MakeKey(projectFile.Location);
                    ChangeKey(oldKey, newKey);
                }
            });
            return null;
        }

        /// <summary>
        /// Groups all external changes under one "External Change" bracket item dated now and
        /// registers it with the external provider, then ends the rescan state and drains queued
        /// writes.
        /// </summary>
        private void OnRescanFinished(IList<Tuple<IProjectFile, string[], string[]>> externalChanges)
        {
            if (externalChanges.Count > 0)
            {
                var path = mySolution.GetComponent<CombinedLocalHistoryProvider>();
                var bracketProvider = mySolution.GetComponent<LocalHistoryBracketProvider>();

                var combinedItem = path.Combine(bracketProvider.CreateBracketItem(Guid.NewGuid().ToString(), "External Change", 0),
                    externalChanges.Select(a => ExternalProvider.CreateTextHistoryItem(a.Item3, a.Item2, a.Item1, null, false, false)).ToArray(), DateTime.Now,
                    false, true);
                ExternalProvider.RegisterExternalChange(combinedItem);
            }

            // The flag is cleared before draining, so writes made from here on run directly
            // instead of being queued.
            myIsRescanning = false;
            lock (myQueue)
            {
                // Queued actions run in the order they were added, each taking myLock itself.
                foreach (var action in myQueue)
                {
                    action();
                }
                myQueue.Clear();
            }
        }

        public virtual void UpdateStoredText(IProjectFile projectFile, string text, DateTime timeStamp)
        {
            var key = MakeKey(projectFile.Location);

            // During a rescan the write is deferred; the key, text and time are captured in the
            // queued action.
            if (myIsRescanning)
            {
                lock (myQueue) myQueue.Add(() => UpdateStoredTextInternal(key, text, timeStamp));
                return;
            }

            UpdateStoredTextInternal(key, text, timeStamp);
        }

        private void UpdateStoredTextInternal(string key, string text, DateTime timeStamp)
        {
            myLock.Enter();
            try
            {
                // A new entry is marked not generated; an existing one keeps its IsGenerated flag,
                // takes the new text and time, and is assigned back under the key.
                if (!myPersistentMap.TryGetValue(key, out var info))
                    info = new FileTextInfo {TimeStamp = timeStamp, IsGenerated = false, Contents = text};
                else
                {
                    info.Contents = text;
                    info.TimeStamp = timeStamp;
                }

                myPersistentMap[key] = info;
            }
            finally
            {
                myLock.Exit();
            }
        }

        public virtual void ChangeKey(string oldKey, string newKey)
        {
            myLock.Enter();
            try
            {
                // Nothing changes if the new key is taken or the old key has no entry, so an entry
                // already at the destination is never overwritten.
                if (myPersistentMap.ContainsKey(newKey))
                    return;

                var value = myPersistentMap.TryGetValue(oldKey);
                if (value == null)
                    return;

                myPersistentMap.Remove(oldKey);
                myPersistentMap.Add(newKey, value);
            }
            finally
            {
                myLock.Exit();
            }
        }


        /// <summary>
        /// Returns null both for an unknown path and for a generated file's entry, whose Contents
        /// is null.
        /// </summary>
        [CanBeNull]
        public virtual string GetStoredText(FileSystemPath path)
        {
            myLock.Enter();
            try
            {
                var key = MakeKey(path);
                return myPersistentMap.TryGetValue(key, out var info) ? info.Contents : null;
            }
            finally
            {
                myLock.Exit();
            }
        }

        /// <summary>
        /// Lowercasing with the invariant culture makes paths that differ only in case share one
        /// entry, e.g. C:\Src\A.cs and c:\src\a.cs both give c:\src\a.cs.
        /// </summary>
        private static string MakeKey(FileSystemPath path)
        {
            return path.FullPath.ToLowerInvariant();
        }

        #endregion

        /// <summary>
        /// Sets the rescan flag at once, before the updater is created under a read lock, so writes
        /// arriving in between are queued too; the updater then starts with the given change list
        /// and processed set.
        /// </summary>
        protected virtual void ScheduleCacheUpdate(IList<Tuple<IProjectFile, string[], string[]>> externalChanges,
            JetHashSet<string> filesAlreadyProcessed)
        {
            myIsRescanning = true;
            myLocks.ExecuteOrQueueReadLock(myLifetime, "FileTextCache.CacheUpdate", () =>
            {
                var task = new AsyncCacheUpdater(myLifetime, myLocks, mySolution,
                    myPersistentMap, myLock, this, myMaxFileSize, externalChanges, filesAlreadyProcessed);
                task.DoStart();
            });
        }
    }
}
