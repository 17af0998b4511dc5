using JetBrains.Annotations;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.Util;

namespace JetBrains.dotMemory.Shellless.Workspace
{
  /// <summary>
  /// Gathers profiling sessions and their snapshots in a temporary folder and packs them into one workspace file.
  /// </summary>
  public interface IWorkspaceBuilder
  {
    [NotNull]
    FileSystemPath WorkspaceRootFolder { get; }

    void SetWorkspaceName ([NotNull] string name);

    void SetOutputDirectory ([NotNull] FileSystemPath directory);

    void AddProfilingSession (ProfilingSessionId profilingSessionId, int processId, [NotNull] string processName, [CanBeNull] RelativePath streamingStoragePath = null);

    [NotNull]
    ProfilingSessionId AddProfilingSession (int processId, [NotNull] string processName, [CanBeNull] RelativePath streamingStoragePath = null);

    void UpdateProfilingSessionInfo (ProfilingSessionId profilingSessionId, int processId, [NotNull] string processName, [CanBeNull] RelativePath streamingStoragePath = null);

    /// <summary>
    /// The path of the snapshot's index file in the workspace; the caller writes the snapshot there and commits it.
    /// </summary>
    [NotNull]
    FileSystemPath AddSnapshot ([NotNull] ProfilingSessionId sessionId, [NotNull] SnapshotId snapshotId, int snapshotIndex);

    void CommitSnapshot ([NotNull] SnapshotId snapshotId);

    /// <summary>
    /// Writes the workspace file and returns its path.
    /// </summary>
    [NotNull]
    FileSystemPath Build ();
  }
}
