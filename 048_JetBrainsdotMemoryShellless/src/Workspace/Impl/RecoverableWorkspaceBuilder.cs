/*
 * Workspace builder that, while snapshots are committed but not yet saved, keeps a ".recovery"
 * file beside the target workspace file holding the full path of the temporary workspace folder.
 * Saving the workspace deletes that file, so one left on disk marks a folder whose snapshots never
 * reached a workspace file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Dal.Interface.Workspace;
using JetBrains.dotMemory.Shellless.Utils;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemory.Shellless.Workspace.Impl
{
  [UsedImplicitly]
  public sealed class RecoverableWorkspaceBuilder : ShelllessWorkspaceBuilder, ISupportWorkspaceRecovery
  {
    /// <summary>
    /// True from a commit until the next save; while it is true, commits do not rewrite the
    /// recovery file unless it has gone missing.
    /// </summary>
    private bool myIsWorkspaceDirty;
    private const string DotRecovery = ".recovery";

    public RecoverableWorkspaceBuilder ([NotNull] Lifetime lifetime,
                                        [CanBeNull] FileSystemPath tempFolder,
                                        [CanBeNull] string snapshotFileExtWithDot,
                                        [NotNull] IWorkspaceFileNameGenerator fileNameGenerator,
                                        [NotNull] IWorkspaceExporter workspaceExporter)
      : base (lifetime, tempFolder, snapshotFileExtWithDot, fileNameGenerator, workspaceExporter)
    { }

    [NotNull]
    public IReadOnlyList<FileSystemPath> GetRecoverables()
    {
      if (OutputFile == null && OutputDirectory == null)
        throw new InvalidOperationException ("Output file/directory not specified.");

      var result = Empty.Array<FileSystemPath>();
      if (OutputFile != null)
      {
        // ChangeExtension swaps the extension, so "out.dmw" maps to "out.recovery". After a commit
        // in directory mode, GetWorkspaceZipFilePath has already filled OutputFile, so this branch
        // is taken there too.
        var recoveryFile = OutputFile.ChangeExtension (DotRecovery);
        return recoveryFile.ExistsFile ? new[] { recoveryFile } : result;
      }

      if (OutputDirectory != null)
        return OutputDirectory.GetChildFiles ("*" + DotRecovery).ToArray();

      return result;
    }

    protected override void DoCommitSnapshot (WsSnapshot snapshot)
    {
      base.DoCommitSnapshot (snapshot);

      // In directory mode this call picks and reserves the unique workspace file name, and the
      // recovery file takes that same name.
      var recoveryFile = GetWorkspaceZipFilePath().ChangeExtension (DotRecovery);

      // Save recovery info:
      // - Once on the first snapshot
      // - After forcefully saving the workspace (we need to remove RecoveryInfo in this case)
      if (!myIsWorkspaceDirty || !recoveryFile.ExistsFile)
        recoveryFile.WriteAllText (WorkspaceRootFolder.FullPath, Encoding.UTF8);

      myIsWorkspaceDirty = true;
    }

    protected override void OnWorkspaceSaved (FileSystemPath workspaceZipFile)
    {
      myIsWorkspaceDirty = false;
      workspaceZipFile.ChangeExtension (DotRecovery).DeleteFile();
    }
  }
}
