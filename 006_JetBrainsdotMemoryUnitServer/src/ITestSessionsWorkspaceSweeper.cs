/*
 * Sweeps a workspaces directory against the current run's directory. Both paths are required,
 * while the test name may be null.
 */
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server
{
  public interface ITestSessionsWorkspaceSweeper
  {
    void Sweep([NotNull] FileSystemPath workspacesDirectory, [NotNull] FileSystemPath currentRunDirectory, [CanBeNull] string testName);
  }
}
