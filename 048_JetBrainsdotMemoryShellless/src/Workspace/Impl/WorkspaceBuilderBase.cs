/*
 * Collects the profiling sessions and snapshots of a workspace being built in a fresh temporary
 * folder, under one mutex shared with subclasses. Callers add a session, get a snapshot's index
 * file path from AddSnapshot, let the profiler write there, then commit the snapshot; only
 * committed snapshots make the workspace non-empty. Subclasses add storage through the protected
 * hooks, which run under the mutex, and through Build. The temporary folder is handed to Cleanup
 * when the lifetime terminates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Dal.Interface.Workspace;
using JetBrains.dotMemory.Dal.Interface.Workspace.Structure;
using JetBrains.dotMemory.Dal.Workspace;
using JetBrains.dotMemory.Shellless.Utils;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.dotMemory.Shellless.Workspace.Impl
{
  [MeansImplicitUse (ImplicitUseTargetFlags.WithMembers)]
  public abstract partial class WorkspaceBuilderBase : IWorkspaceBuilder
  {
    /// <summary>
    /// A snapshot starts dirty, meaning uncommitted; CommitSnapshot clears the flag and a failed
    /// commit sets it again.
    /// </summary>
    protected class WsSnapshot : JsonWsSnapshot
    {
      public readonly SnapshotFolder Folder;

      private WsSnapshot ([NotNull] SnapshotFolder folder, [NotNull] SnapshotId snapshotId, int index)
        : base (snapshotId, index)
      {
        Folder = folder;
        IsDirty = true;
      }

      public bool IsDirty { get; private set; }

      public void MarkDirty() => IsDirty = true;

      public void ResetDirty() => IsDirty = false;

      [UsedImplicitly]
      [NotNull]
      public static WsSnapshot New ([NotNull] ProfilingSessionId sessionId, [NotNull] SnapshotId snapshotId, int index)
      {
        // The snapshot folder sits inside its session's folder and is chosen by the snapshot
        // index.
        var folder = WorkspaceStructure.Root().ProfilingSessionFolder (sessionId, null).SnapshotFolder (index);
        return new WsSnapshot (folder, snapshotId, index);
      }
    }

    protected class WsProfilingSession : JsonWsProfilingSession
    {
      public readonly ProfilingSessionFolder Folder;

      /// <summary>
      /// The parameter order differs from the base constructor, which takes the process name before
      /// the process id.
      /// </summary>
      private WsProfilingSession ([NotNull] ProfilingSessionFolder folder, [NotNull] ProfilingSessionId id, int processId, [NotNull] string processName, [CanBeNull] string streamingStoragePath)
        : base (id, processName, processId, streamingStoragePath)
      {
        Folder = folder;
      }

      [UsedImplicitly]
      [NotNull]
      public static WsProfilingSession New (
        [NotNull] ProfilingSessionId profilingSessionId, 
        int processId, 
        [NotNull] string processName,
        [CanBeNull] string streamingFilePath
        )
      {
        var folder = WorkspaceStructure.Root().ProfilingSessionFolder (profilingSessionId, null);
        return new WsProfilingSession (folder, profilingSessionId, processId, processName, streamingFilePath);
      }
    }

    private readonly string mySnapshotFileExtWithDot;

    /// <summary>
    /// Guarded by Mutex: every access in this class happens under it, and the subclass hooks are
    /// called while it is held.
    /// </summary>
    protected readonly IDictionary<ProfilingSessionId, WsProfilingSession> Sessions = new Dictionary<ProfilingSessionId, WsProfilingSession>();
    protected readonly IDictionary<SnapshotId, WsSnapshot> Snapshots = new Dictionary<SnapshotId, WsSnapshot>();
    protected readonly object Mutex = new object();
    private string myWorkspaceName;

    protected WorkspaceBuilderBase ([NotNull] Lifetime lifetime, [CanBeNull] FileSystemPath tempFolder, [CanBeNull] string snapshotFileExtWithDot)
    {
      // Each builder gets its own new temporary directory under tempFolder, and snapshot files
      // default to ".dms".
      WorkspaceRootFolder = FileSystemDefinition.CreateTemporaryDirectory (tempFolder);
      mySnapshotFileExtWithDot = snapshotFileExtWithDot ?? ".dms";
      lifetime.OnTermination (Cleanup);
    }

    /// <summary>
    /// Reading this generates and fixes a random name, after which SetWorkspaceName throws, so the
    /// name must be set before the first commit or output path lookup.
    /// </summary>
    [NotNull]
    protected string WorkspaceName => myWorkspaceName ?? (myWorkspaceName = StringUtil.GenerateRandomName());

    #region IWorkspaceBuilder

    public bool IsEmpty
    {
      get
      {
        lock (Mutex)
        {
          // With two snapshots of which one is committed, the workspace is not empty; with no
          // snapshots, or only uncommitted ones, it is, and Build refuses to run.
          return Snapshots.IsEmpty() || Snapshots.All (pair => pair.Value.IsDirty);
        }
      }
    }

    public FileSystemPath WorkspaceRootFolder { get; }

    public void SetWorkspaceName ([NotNull] string name)
    {
      if (StringUtil.IsNullOrWhitespace (name))
        throw new ArgumentException ("name must not be null or empty", nameof (name));

      if (myWorkspaceName != null)
        throw new InvalidOperationException ("Workspace name already set.");

      myWorkspaceName = name;
    }

    public abstract void SetOutputDirectory (FileSystemPath directory);

    public abstract void SetOutputFile (FileSystemPath file, bool overwrite);

    public void AddProfilingSession (ProfilingSessionId profilingSessionId, int processId, [NotNull] string processName, [CanBeNull] RelativePath streamingStoragePath)
    {
      if (processName == null)
        throw new ArgumentNullException (nameof(processName));

      var session = WsProfilingSession.New (profilingSessionId, processId, processName, streamingFilePath: streamingStoragePath?.FullPath);
      (WorkspaceRootFolder / (string) session.Folder).CreateDirectory();

      lock (Mutex)
      {
        ProfilingSessionAdding (session);
        Sessions.Add (session.Id, session);
        ProfilingSessionAdded (session);
      }
    }

    public void UpdateProfilingSessionInfo (ProfilingSessionId profilingSessionId, int processId, [NotNull] string processName,
                                            [CanBeNull] RelativePath streamingStoragePath)
    {
      if (processName == null)
        throw new ArgumentNullException (nameof(processName));

      lock (Mutex)
      {
        // An unknown id throws KeyNotFoundException from the dictionary indexer, not the
        // InvalidOperationException of GetSession.
        var session = Sessions[profilingSessionId];
        session.ProcessId = processId;
        session.ProcessName = processName;
        session.StreamingStoragePath = streamingStoragePath?.FullPath;
      }
    }

    [NotNull]
    public ProfilingSessionId AddProfilingSession (int processId, string processName, [CanBeNull] RelativePath streamingStoragePath)
    {
      if (processName == null)
        throw new ArgumentNullException (nameof(processName));

      var profilingSessionId = ProfilingSessionId.NewId();
      AddProfilingSession (profilingSessionId, processId, processName, streamingStoragePath);
      return profilingSessionId;
    }

    public FileSystemPath AddSnapshot (ProfilingSessionId sessionId, SnapshotId snapshotId, int snapshotIndex)
    {
      if (sessionId == null)
        throw new ArgumentNullException (nameof(sessionId));
      if (snapshotId == null)
        throw new ArgumentNullException (nameof(snapshotId));

      lock (Mutex)
      {
        WsSnapshot snapshot;
        // Repeated calls with the same snapshot id return the same path; in that case the session
        // id and index arguments are ignored and no hooks run.
        if (!Snapshots.TryGetValue (snapshotId, out snapshot))
        {
          // Looked up before anything is added, so an unknown session throws with both maps
          // unchanged.
          var session = GetSession (sessionId);
          snapshot = WsSnapshot.New (sessionId, snapshotId, snapshotIndex);
          SnapshotAdding (snapshot);
          session.AddSnapshot (snapshot);
          Snapshots.Add (snapshotId, snapshot);
          SnapshotAdded (snapshot);
        }

        var indexFileFullPath = GetSnapshotIndexFilePath (snapshotId);
        // The directory is created on every call, so the returned path can be written to directly.
        indexFileFullPath.Directory.CreateDirectory();
        return indexFileFullPath;
      }
    }

    public void SetSnapshotName (SnapshotId snapshotId, string name)
    {
      if (snapshotId == null)
        throw new ArgumentNullException (nameof(snapshotId));
      // A null or empty name is ignored and leaves any earlier name in place.
      if (StringUtil.IsEmpty (name))
        return;

      lock (Mutex)
      {
        var snapshot = GetSnapshot (snapshotId);
        snapshot.Name = name;
      }
    }

    public void CommitSnapshot (SnapshotId snapshotId)
    {
      if (snapshotId == null)
        throw new ArgumentNullException (nameof(snapshotId));

      lock (Mutex)
      {
        var snapshot = GetSnapshot (snapshotId);

        // Cleared before DoCommitSnapshot runs; if that throws, the snapshot is marked dirty
        // again, so it stays out of the non-empty check, and the exception passes on.
        snapshot.ResetDirty();

        try
        {
          DoCommitSnapshot (snapshot);
        }
        catch
        {
          snapshot.MarkDirty();
          throw;
        }
      }
    }

    public abstract FileSystemPath Build();

    #endregion

    /// <summary>
    /// Adding hooks run before an item enters the maps and Added hooks run after, both while Mutex
    /// is held.
    /// </summary>
    protected virtual void ProfilingSessionAdding ([NotNull] WsProfilingSession session)
    { }

    protected virtual void ProfilingSessionAdded ([NotNull] WsProfilingSession session)
    { }

    protected virtual void SnapshotAdding ([NotNull] WsSnapshot snapshot)
    { }

    protected virtual void SnapshotAdded ([NotNull] WsSnapshot snapshot)
    { }

    protected virtual void DoCommitSnapshot ([NotNull] WsSnapshot snapshot)
    { }

    protected WsProfilingSession GetSession (ProfilingSessionId sessionId)
    {
      WsProfilingSession session;
      if (!Sessions.TryGetValue (sessionId, out session))
        throw new InvalidOperationException ("No session found by specified id.");

      return session;
    }

    protected WsSnapshot GetSnapshot (SnapshotId snapshotId)
    {
      WsSnapshot snapshot;
      if (!Snapshots.TryGetValue (snapshotId, out snapshot))
        throw new InvalidOperationException ("No snapshot found by specified snapshot data.");

      return snapshot;
    }

    [NotNull]
    private FileSystemPath GetSnapshotIndexFilePath (SnapshotId snapshotId)
    {
      var snapshot = GetSnapshot (snapshotId);
      // The index file lies in the snapshot folder under the workspace root and carries the
      // configured snapshot extension.
      return WorkspaceRootFolder / (string) snapshot.Folder.IndexFile (mySnapshotFileExtWithDot);
    }
  }
}
