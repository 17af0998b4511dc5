/*
 * Holds at most one current profiling session and files finished snapshots into the
 * recent-snapshots storage. StartNewSession sets the session, and CreateArtefact requires one: it
 * moves the snapshot index file into a folder under the configured store before registering it.
 * FinishCurrentSession returns the session and clears it. The class takes no locks, so one
 * instance must not be used from several threads at once.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Common.Util.Snapshot.Recent;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.Profile;
using JetBrains.Profiler.ProfilingSessions.RecentSnapshots;
using JetBrains.Profiler.Snapshot;
using JetBrains.Profiler.Snapshot.Storage;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Special.GeneralUtil;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  [ThreadUnsafe]
  public class CurrentSessionTracker
  {
    private static readonly ILogger ourLog = Logger.GetLogger<CurrentSessionTracker>();

    private readonly FileSystemPath mySessionFolder;

    /// <summary>
    /// Null when no session is active; HasActiveSession and Data read this field directly.
    /// </summary>
    private IProfilingSession mySessionData;

    private readonly ISessionErrorsHandler myErrorsHandler;
    private readonly IRecentSnapshotsStorage mySnapshotsCollection;
    private readonly IRecentSnapshotInfoReader myRecentSnapshotInfoReader;
    private readonly ISnapshotsSettingsProvider mySettingsProvider;
    private readonly ISnapshotUtils mySnapshotUtils;

    public CurrentSessionTracker([NotNull] FileSystemPath sessionFolder,
      ISessionErrorsHandler sessionErrorsHandler,
      IRecentSnapshotsStorage snapshotsCollection,
      IRecentSnapshotInfoReader recentSnapshotInfoReader,
      ISnapshotsSettingsProvider settingsProvider,
      ISnapshotUtils snapshotUtils)
    {
      mySessionFolder = sessionFolder;
      myErrorsHandler = sessionErrorsHandler;
      mySnapshotsCollection = snapshotsCollection;
      myRecentSnapshotInfoReader = recentSnapshotInfoReader;
      mySettingsProvider = settingsProvider;
      mySnapshotUtils = snapshotUtils;
    }

    public void AddProfiledProcess(Guid coreIdentityCoreGuid, string profileeExecutable)
    {
    }

    /// <summary>
    /// Replaces any existing session without finishing it, so callers check HasActiveSession first,
    /// as LifetimeControlled does.
    /// </summary>
    public IProfilingSession StartNewSession(ProfileConfiguration config)
    {
      return mySessionData = new ProfilingSession(config, mySessionFolder);
    }

    public bool HasActiveSession => mySessionData != null;

    public IProfilingSession Data => mySessionData;

    /// <summary>
    /// Throws InvalidOperationException when no session is active, and ArgumentNullException when
    /// the profilee, the args or their index file is null; a null args value is caught by the
    /// index-file check.
    /// </summary>
    public IRecentSnapshot CreateArtefact(SnapshotDoneEventArgs args, ProfileeProcessInfo profilee)
    {
      if (mySessionData == null)
        throw new InvalidOperationException("Empty session.");
      var srcIndexFile = args?.IndexFile;
      if (srcIndexFile == null)
        throw new ArgumentNullException(nameof(srcIndexFile));
      if (profilee == null)
        throw new ArgumentNullException(nameof(profilee));

      var storageLocation = mySettingsProvider.CurrentSnapshotsStore.Value;
      // An empty store setting falls back to a "Snapshots" folder under the user's Personal
      // special folder.
      if (storageLocation.IsNullOrEmpty())
        storageLocation = JetBrains.Util.FileSystemPathEx.Combine(Environment.SpecialFolder.Personal, (RelativePath)"Snapshots");
      var snapshotInfo = myRecentSnapshotInfoReader.Read(srcIndexFile);

      var sessionConfiguration = mySessionData.Configuration;
      string snapshotName = snapshotInfo.GetPresentableName(sessionConfiguration);
      // The folder name is derived from the presentable name and the snapshot start time,
      // converted from UTC to local time.
      FileSystemPath snapshotFolder = mySnapshotUtils.GetUniqueSnapshotDirectory(storageLocation, snapshotName, snapshotInfo.StartTimeUtc.ToLocalTime());
      if (!snapshotFolder.ExistsDirectory)
        snapshotFolder.CreateDirectory();

      FileSystemPath dstIndexFile = snapshotFolder / (snapshotName + srcIndexFile.ExtensionWithDot);

      ourLog.Verbose("MoveSnapshotToStore: source file {0}, destination {1}", srcIndexFile.QuoteIfNeeded(), dstIndexFile.QuoteIfNeeded());

      try
      {
        // A move is used only when source and destination share a root directory; across roots the
        // file is copied and then the source is deleted.
        if (snapshotFolder.GetRootDir().Equals(srcIndexFile.Directory.GetRootDir()))
          SnapshotUtil.Move(NullProgressIndicator.Create(), srcIndexFile, dstIndexFile);
        else
        {
          SnapshotUtil.Copy(NullProgressIndicator.Create(), srcIndexFile, dstIndexFile);
          SnapshotUtil.Delete(NullProgressIndicator.Create(), srcIndexFile, false);
        }
        // After a successful transfer, the source folder is removed if it is now empty, without
        // raising errors.
        JetBrains.Profiler.Snapshot.FileSystemPathEx.DeleteDirectoryIfEmptySilent(srcIndexFile.Directory, ourLog);
      }
      catch (Exception ex)
      {
        ourLog.LogExceptionSilently(ex);
        myErrorsHandler.MoveToStorageFailed(srcIndexFile.FullPath);
        // On any failure the error is logged and reported, and the snapshot is registered at its
        // original location instead, so the caller still gets an entry.
        dstIndexFile = srcIndexFile;
      }
      return mySnapshotsCollection.AddSnapshot(dstIndexFile, snapshotName, snapshotInfo, sessionConfiguration);
    }

    /// <summary>
    /// Returns the current session and clears it, so HasActiveSession is false after this call.
    /// </summary>
    [CanBeNull]
    public IProfilingSession FinishCurrentSession()
    {
      var session = mySessionData;
      mySessionData = null;
      return session;
    }
  }
}
