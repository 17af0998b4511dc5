/*
 * Shell component whose constructor does all the work: it parses the profile options, shows help
 * or errors in a message box, and otherwise builds a profiling configuration and starts one
 * session. Every path ends in a Normal shutdown request, either immediately, or once the session
 * collection unregisters a session. Unexpected exceptions are shown, then rethrown to the logger's
 * outer error wrapper.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Environment;
using JetBrains.Application.Hosting;
using JetBrains.Application.Threading;
using JetBrains.Common.Util.Shell.Viewers;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.Info;
using JetBrains.Profiler.Configuration.Options;
using JetBrains.Profiler.InternalLauncher.SnapshotManagement;
using JetBrains.Profiler.ProfilingSessions.Sessions;
using JetBrains.Profiler.Windows;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.HostParameters;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Profiler.Windows.Options;
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper;
using JetBrains.Util.Logging;

namespace JetBrains.DotTraceLauncher.ShellComponents
{
  [ShellComponent]
  public sealed class RunApplication
  {
    public RunApplication([NotNull] Lifetime lifetime, [NotNull] ILogger logger,
      [NotNull] ICommandLine commandLine, [NotNull] ApplicationShutdownRequests shutdown,
      [NotNull] DotTraceSessionLauncher sessionLauncher, [NotNull] OpenSnapshotUtil openSnapshotUtil,
      [NotNull] ISessionCollection sessionCollection, [NotNull] IThreading threading)
    {
      if (logger == null)
        throw new ArgumentNullException(nameof(logger));

      if (commandLine == null)
        throw new ArgumentNullException(nameof(commandLine));

      if (shutdown == null)
        throw new ArgumentNullException(nameof(shutdown));

      if (sessionLauncher == null)
        throw new ArgumentNullException(nameof(sessionLauncher));

      if (openSnapshotUtil == null)
        throw new ArgumentNullException(nameof(openSnapshotUtil));

      if (sessionCollection == null)
        throw new ArgumentNullException(nameof(sessionCollection));

      if (threading == null)
        throw new ArgumentNullException(nameof(threading));

      logger.CatchAsOuterDataError(() =>
      {
        // Declared outside the try so the catch for CommandLineException can append whatever help
        // text the parser set before throwing; otherwise it stays null.
        string helpMessage = null;
        try
        {
          var options = commandLine.ParseOptions<ProfileOptions>(out helpMessage);
          // A null result with no exception means help was requested; no session is started.
          if (options == null)
          {
            if (!helpMessage.IsEmpty())
              ShowDialog("Help", helpMessage);

            shutdown.ShutdownRequested(ApplicationShutdownRequests.ShutdownErrorStatus.Normal);
            return;
          }

          // The switch either enables every core log category or leaves the mask null, so no mask
          // is set.
          CoreLogMask? coreLogMask = options.Internal.EnableCoreLogs ? CoreLogMask.All : (CoreLogMask?) null;

          var profileConfiguration = new ProfileConfiguration
          {
            Argument = new StandaloneArgument
            {
              FileName = options.Application?.FullPath,
              Arguments = options.Arguments,
              WorkingDirectory = options.WorkingDirectory?.FullPath
            },
            Info = ProfileTypeToInfo(options.ProfileTypeOption),
            HostParameters = new LocalHostParameters
            {
              CanShowElevationDialog = true
            },
            HostOptions = new HostOptions
            {
              ReprofileDisableReason = ReprofileDisableReason.None
            },
            CoreOptions = new CoreOptions
            {
              ControlKind = ControlKind.Unknown,
              CoreLogMask = coreLogMask,
            }
          };

          // Subscribed before the session starts, so the unregistration that ends it is observed;
          // the handler is tied to the component's lifetime.
          sessionCollection.OnUnregister.Advise(lifetime,
            () =>
            {
              // Shutdown is queued on the threading layer rather than requested inside the
              // unregister notification itself.
              threading.Queue(lifetime, "AppBrowserSessionLauncher::FinishSession", () =>
              {
                shutdown.ShutdownRequested(ApplicationShutdownRequests.ShutdownErrorStatus.Normal);
              });
            });

          sessionLauncher.StartNewSession(profileConfiguration);
        }
        catch (CommandLineException ex)
        {
          // Shows the parse error with the help text below it when the parser produced any; the
          // error is not rethrown.
          ShowDialog(ex.Message, helpMessage);
          shutdown.ShutdownRequested(ApplicationShutdownRequests.ShutdownErrorStatus.Normal);
        }
        catch (Exception e)
        {
          ShowDialog(e.Message);
          shutdown.ShutdownRequested(ApplicationShutdownRequests.ShutdownErrorStatus.Normal);
          // Rethrows after showing the dialog so the outer CatchAsOuterDataError wrapper still
          // sees the failure.
          throw;
        }
      });
    }

    static void ShowDialog(string shortMessage, string helpMessage = null)
    {
      // With help text the two parts join on a newline, for example "Bad option" and "Usage: ..."
      // become "Bad option\nUsage: ..."; with null help only the short message appears.
      MessageBox.ShowError(helpMessage == null ? shortMessage : shortMessage + "\n" + helpMessage, "dotTrace");
    }

    private static IInfo ProfileTypeToInfo(ProfileOptions.ProfileType profileType)
    {
      // Sampling, Tracing and LineByLine all yield a PerformanceInfo that differs only in
      // MeasureType; Timeline yields a TimelineInfo. Any other value throws
      // ArgumentOutOfRangeException.
      switch (profileType)
      {
        case ProfileOptions.ProfileType.Sampling:
          return new PerformanceInfo {MeasureType = MeasureType.Sampling};
        case ProfileOptions.ProfileType.Tracing:
          return new PerformanceInfo {MeasureType = MeasureType.Tracing};
        case ProfileOptions.ProfileType.LineByLine:
          return new PerformanceInfo {MeasureType = MeasureType.LineByLine};
        case ProfileOptions.ProfileType.Timeline:
          return new TimelineInfo();
        default:
          throw new ArgumentOutOfRangeException(nameof(profileType), profileType, null);
      }
    }
  }
}
