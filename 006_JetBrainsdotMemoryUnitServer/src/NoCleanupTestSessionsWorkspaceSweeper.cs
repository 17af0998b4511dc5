using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server
{
  /// <summary>
  /// Do nothing, system will delete old workspaces from temp folder eventually
  /// </summary>
  [UsedImplicitly]
  public sealed class NoCleanupTestSessionsWorkspaceSweeper : ITestSessionsWorkspaceSweeper
  {
    /// <summary>
    /// Leaves all workspaces in place.
    /// </summary>
    public void Sweep(FileSystemPath workspacesDirectory, FileSystemPath currentRunDirectory, string testName)
    {
    }
  }
}
