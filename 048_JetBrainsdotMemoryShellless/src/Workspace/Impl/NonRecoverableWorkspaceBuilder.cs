/*
 * Workspace builder that adds nothing to the shared base: unlike RecoverableWorkspaceBuilder, it
 * writes no recovery file naming the temporary workspace folder, and Build runs only the base save
 * flow.
 */
using JetBrains.Annotations;
using JetBrains.dotMemory.Dal.Interface.Workspace;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.dotMemory.Shellless.Workspace.Impl
{
  [UsedImplicitly]
  public sealed class NonRecoverableWorkspaceBuilder : ShelllessWorkspaceBuilder
  {
    public NonRecoverableWorkspaceBuilder ([NotNull] Lifetime lifetime,
                                           [CanBeNull] FileSystemPath tempFolder,
                                           [CanBeNull] string snapshotFileExtWithDot,
                                           [NotNull] IWorkspaceFileNameGenerator fileNameGenerator,
                                           [NotNull] IWorkspaceExporter workspaceExporter)
      : base (lifetime, tempFolder, snapshotFileExtWithDot, fileNameGenerator, workspaceExporter)
    { }
  }
}
