/*
 * Holds a test's name, its workspace-saving state and an optional root directory for saved
 * workspaces. The constructor rejects a null name or state but accepts a null directory.
 */
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server
{
  public class TestInfo
  {
    public readonly string TestName;
    public readonly SaveWorkspaceState SaveWorkspaceState;
    [CanBeNull] public readonly FileSystemPath SaveWorkspaceRootDirectory;

    public TestInfo([NotNull] string testName, [NotNull] SaveWorkspaceState saveWorkspaceState, [CanBeNull] FileSystemPath saveWorkspaceRootDirectory)
    {
      if (testName == null) throw new System.ArgumentNullException(nameof(testName));
      if (saveWorkspaceState == null) throw new System.ArgumentNullException(nameof(saveWorkspaceState));
      TestName = testName;
      SaveWorkspaceState = saveWorkspaceState;
      SaveWorkspaceRootDirectory = saveWorkspaceRootDirectory;
    }
  }
}
