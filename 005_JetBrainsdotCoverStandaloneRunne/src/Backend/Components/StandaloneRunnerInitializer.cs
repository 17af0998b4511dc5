/*
 * Chooses what the runner shows first at shell startup. If the first positional command-line
 * argument parses to an existing file, it queues opening that file as a snapshot. Otherwise it
 * queues the welcome screen. Either step is queued 0.3 seconds later, tied to the shell lifetime.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Hosting;
using JetBrains.Application.Threading;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class StandaloneRunnerInitializer
  {
    public StandaloneRunnerInitializer(
      Lifetime lifetime,
      [NotNull] IHostCommandLine commandLine,
      [NotNull] IOpenSnapshotRoutine openSnapshotRoutine,
      [NotNull] WelcomeScreenManager welcomeScreenManager,
      [NotNull] IThreading threading)
    {
      if (commandLine == null) throw new ArgumentNullException("commandLine");

      {
        if (openSnapshotRoutine == null) throw new ArgumentNullException("openSnapshotRoutine");

        if (welcomeScreenManager == null) throw new ArgumentNullException("welcomeScreenManager");

        if (threading == null) throw new ArgumentNullException("threading");

        JetBrains.Util.FileSystemPath fileToOpen = null;
        // Only the first non-keyed argument is considered; TryParse yields null for text that is
        // not a valid path.
        if (commandLine.NonKeyedParameters.Count > 0)
          fileToOpen = JetBrains.Util.FileSystemPath.TryParse(commandLine.NonKeyedParameters[0]);

        // A missing or unparsable file falls through to the welcome screen instead of failing.
        if (fileToOpen != null && fileToOpen.ExistsFile)
        {
          threading.QueueAt(lifetime, "OpenSnapshot",
            TimeSpan.FromSeconds(0.3), () =>
            {
              openSnapshotRoutine.OpenSnapshot(fileToOpen.FullPath, false,
                null);
            });
          // Returning here keeps the welcome screen from also being queued after the snapshot.
          return;
        }
      }
      threading.QueueAt(lifetime, "ShowWelcomeScreen",
        TimeSpan.FromSeconds(0.3), welcomeScreenManager.ShowWelcomeScreen);
    }
  }
}
