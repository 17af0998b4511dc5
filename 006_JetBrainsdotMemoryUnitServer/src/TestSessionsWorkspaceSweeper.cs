/*
 * Deletes workspace files left by earlier test sessions. On the first Sweep call it removes every
 * workspace file from session directories created longer ago than the live interval, and later
 * calls skip that step. When a test name is given, each call also removes that test's workspace
 * files from the other session directories. Session directories left empty are deleted, failed
 * deletions are swallowed silently, and the current run's directory is excluded in both passes.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.dotMemoryUnit.Server.Model.Interface;
using JetBrains.dotMemory.Shellless.Workspace.Impl;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemoryUnit.Server
{
  [UsedImplicitly]
  public sealed class TestSessionsWorkspaceSweeper : ITestSessionsWorkspaceSweeper
  {
    private static readonly ILogger ourLogger = Logger.GetLogger<TestSessionsWorkspaceSweeper>();

    [NotNull] private readonly ISessionNameGenerator mySessionNameGenerator;
    [NotNull] private readonly IWorkspaceFileNameGenerator myWorkspaceFileNameGenerator;
    private readonly TimeSpan myLiveInterval;
    /// <summary>
    /// Set after the first age-based sweep, so that sweep runs once per instance.
    /// </summary>
    private bool myIsSweepedOlderThan;

    public TestSessionsWorkspaceSweeper([NotNull] ISessionNameGenerator sessionNameGenerator,
      [NotNull] IWorkspaceFileNameGenerator workspaceFileNameGenerator,
      TimeSpan liveInterval)
    {
      if (sessionNameGenerator == null) throw new ArgumentNullException(nameof(sessionNameGenerator));
      if (workspaceFileNameGenerator == null) throw new ArgumentNullException(nameof(workspaceFileNameGenerator));

      mySessionNameGenerator = sessionNameGenerator;
      myWorkspaceFileNameGenerator = workspaceFileNameGenerator;
      myLiveInterval = liveInterval;
    }

    private void SweepOlderThan([NotNull] FileSystemPath workspacesDirectory, FileSystemPath currentRunDirectory)
    {
      // For example, with a live interval of 2 hours, a session directory created 3 hours ago is
      // at or before the deadline and is swept.
      var deadline = DateTime.UtcNow - myLiveInterval;
      ourLogger.Info("Sweeping test sessions created before {0}...", deadline);

      var testSessionDirsForRemove = workspacesDirectory
        .GetChildDirectories(mySessionNameGenerator.TestSessionNameWildcard)
        .Where(x => (x.FileCreationTimeUtc <= deadline) && (x != currentRunDirectory));

      foreach (var testSessionDir in testSessionDirsForRemove)
      {
        ourLogger.Info("  {0}", testSessionDir);

        foreach (var workspaceFileForRemove in testSessionDir.GetChildFiles(myWorkspaceFileNameGenerator.AnyWorkspaceWildcard))
        {
          ourLogger.Info("  Sweeping workspace file {0}", workspaceFileForRemove);
          ourLogger.CatchSilent(() => workspaceFileForRemove.DeleteFile());
        }

        // A directory that still has entries is kept and logged.
        if (testSessionDir.GetDirectoryEntries().Any())
          ourLogger.Info("  {0} isn't empty after sweeping", testSessionDir);
        else
          ourLogger.CatchSilent(() => testSessionDir.DeleteDirectoryNonRecursive());
      }
    }

    private void SweepTest([NotNull] FileSystemPath workspacesDirectory, FileSystemPath currentRunDirectory, string testName)
    {
      ourLogger.Info("Sweeping test workspaces with test name {0}...", testName);

      var testSessionDirsForRemove = workspacesDirectory
        .GetChildDirectories(mySessionNameGenerator.TestSessionNameWildcard)
        .Where(x => x.Name != currentRunDirectory.Name);

      foreach (var testSessionDir in testSessionDirsForRemove)
      {
        ourLogger.Info("  {0}", testSessionDir);

        // Only files matching this test's wildcard are removed; other tests' workspaces in the
        // same session stay.
        foreach (var workspaceFileForRemove in testSessionDir.GetChildFiles(myWorkspaceFileNameGenerator.GetWorkspaceWildcard(testName)))
        {
          ourLogger.Info("  Sweeping workspace file {0}", workspaceFileForRemove);
          ourLogger.CatchSilent(() => workspaceFileForRemove.DeleteFile());
        }

        if (!testSessionDir.GetDirectoryEntries().Any())
        {
          ourLogger.Info("  remove test session directory because it is empty {0}", testSessionDir);
          ourLogger.CatchSilent(() => testSessionDir.DeleteDirectoryNonRecursive());
        }
      }
    }

    public void Sweep(FileSystemPath workspacesDirectory, FileSystemPath currentRunDirectory, string testName)
    {
      if (workspacesDirectory == null) throw new ArgumentNullException(nameof(workspacesDirectory));
      if (currentRunDirectory == null) throw new ArgumentNullException(nameof(currentRunDirectory));

      // Runs on the first call whether or not a test name is given.
      if (!myIsSweepedOlderThan)
      {
        SweepOlderThan(workspacesDirectory, currentRunDirectory);
        myIsSweepedOlderThan = true;
      }

      // A null or empty test name skips the per-test sweep.
      if (!string.IsNullOrEmpty(testName))
        SweepTest(workspacesDirectory, currentRunDirectory, testName);
    }
  }
}
