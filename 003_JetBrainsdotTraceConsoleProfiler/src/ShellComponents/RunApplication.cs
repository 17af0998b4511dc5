/*
 * Entry point of the console profiler. It receives the parsed options and collaborators, installs
 * automatic answers to message boxes, and runs one profiling session inside the "Main" lifetime.
 * It sets up logging and the update check, builds a ProfileConfiguration and a DoneStrategy from
 * either an XML-mode or a default-mode command, and turns Ctrl+C into a signal for the runner.
 * Here the exit code starts as Success. It becomes Failure on a CommandLineException, or the
 * profiled application's code when propagation is requested.
 */
using System;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using JetBrains.Application.Environment;
using JetBrains.Common.Util;
using JetBrains.Common.Util.Shell.ConsoleHelpers;
using JetBrains.Common.Util.Updates;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Profiler.Windows.Options;
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper;
using JetBrains.Util.Logging;
using JetBrains.Util.MessageBoxHandlers;

namespace JetBrains.dotTrace.ConsoleProfiler.ShellComponents
{
  [UsedImplicitly]
  internal sealed class RunApplication
  {
    [PublicStaticIntMain]
    public static unsafe void Main([NotNull] ILogger logger,
      [NotNull] ConfigurationBuilder configurationBuilder,
      [NotNull] ConsoleProfilerRunner runner,
      [NotNull] ConsoleApplicationExitCode exitCodeController,
      [NotNull] CompactConsoleLogger consoleLogger,
      [Optional] IProfileOptions options)
    {
      if (logger == null) throw new ArgumentNullException(nameof(logger));
      if (configurationBuilder == null) throw new ArgumentNullException(nameof(configurationBuilder));
      if (exitCodeController == null) throw new ArgumentNullException(nameof(exitCodeController));
      if (consoleLogger == null) throw new ArgumentNullException(nameof(consoleLogger));

      // The exit code is set before any work, so a run that returns early, for example with no
      // options, ends as Success.
      exitCodeController.ExitCode = ExitCode.Success;
      using (var anyLifetime = new TransientLifetime("Main"))
      {
        var lifetime = (Lifetime) anyLifetime;
        // While the lifetime lasts, message boxes are answered without user input: OK-style and
        // unrecognised boxes get IdOk, while retry, abort and yes/no kinds get null.
        MessageBoxHandlersStack.Add(lifetime, (ptr, s, s1, flags) =>
        {
          switch (flags & MessageBoxFlags.TypesMask)
          {
            case MessageBoxFlags.OKCancel:
              return DialogBoxCommandId.IdOk;
            case MessageBoxFlags.RetryCancel:
            case MessageBoxFlags.CancelTryContinue:
              return null;
            case MessageBoxFlags.AbortRetryIgnore:
              return null;
            case MessageBoxFlags.YesNoCancel:
            case MessageBoxFlags.YesNo:
              return null;
            default:
              return DialogBoxCommandId.IdOk;
          }
        });

        // can use `exitCodeController.ExitCode` setter here
        logger.CatchAsOuterDataError(
          () =>
          {
            try
            {
              // With no parsed options there is nothing to profile, and the exit code stays
              // Success.
              if (options == null)
                return;

              // A log file receives TRACE-level output for the lifetime. Debug console output is
              // configured only when no log file is given.
              if (!options.LogFile.IsNullOrEmpty())
              {
                LogManager.Instance.AddOmnipresentLogger(lifetime, new FileLogEventListener(options.LogFile), LoggingLevel.TRACE);
              }
              else
              {
                consoleLogger.Debug = options.DebugLogging;
              }

              if (!options.Command.NoCheckForUpdates)
              {
                InstantUpdatesTracker.CheckForUpdates(ProductDetails.DotTraceConsoleProfiler, ConsoleUpdatesHandler.Instance);
              }

              ProfileConfiguration configuration = null;
              DoneStrategy doneStrategy = null;
              var overwrite = options.Command.Overwrite;
              // XML mode is tested first. A command implementing neither interface leaves
              // configuration null and triggers the "Invalid command line" exception, which is not
              // a CommandLineException and so is not caught below.
              if (options.Command is IXmlModeCommand xmlModeCommand)
              {
                configuration = configurationBuilder.BuildConfigurationFromXml(xmlModeCommand.ConfigPath);
                doneStrategy = new DoneStrategy(xmlModeCommand.StoreSnapshotLocation,
                  GetDefaultExtensionWithDot(configuration), overwrite);
              }
              else if (options.Command is IDefaultModeCommand defaultModeCommand)
              {
                configuration = configurationBuilder.BuildConfigurationFromCommands(defaultModeCommand);
                doneStrategy = new DoneStrategy(defaultModeCommand.StoreSnapshotLocation,
                  GetDefaultExtensionWithDot(configuration), overwrite);
              }

              if (configuration == null) throw new Exception("Invalid command line");

              // With debug logging, missing core options get a default CoreLogMask. Existing
              // CoreOptions get one only when their mask is unset, so an explicitly given mask is
              // kept.
              if (options.DebugLogging)
              {
                if (configuration.CoreOptions == null)
                {
                  configuration.CoreOptions = new CoreOptions {CoreLogMask = default(CoreLogMask)};
                }
                else if (configuration.CoreOptions is CoreOptions coreOptions)
                {
                  if (!coreOptions.CoreLogMask.HasValue) coreOptions.CoreLogMask = default(CoreLogMask);
                }
              }

              var cancelKeySignal = new SimpleSignal("CtrlBreakSignal");
              // Setting Cancel to true stops Ctrl+C from terminating the process; the key press
              // reaches the runner only through cancelKeySignal.
              Console.CancelKeyPress += (sender, args) =>
              {
                args.Cancel = true;
                cancelKeySignal.Fire(true);
              };
              logger.Info("Profiling in progress...");
              var exit = runner.RunProfiler(configuration, doneStrategy, options.Command.TakeSnapshotTimeout, cancelKeySignal);
              // doneStrategy is non-null here because every branch that sets configuration also
              // assigns it. A failed save returns without changing the exit code here.
              if (doneStrategy.HasErrorsOnSavingSnapshot)
              {
                return;
              }
              // A Failure set while the runner ran is kept rather than replaced by the
              // application's code.
              if (exitCodeController.ExitCode == ExitCode.Failure) return;

              if (options.Command.TransparentExitCodeOption)
                exitCodeController.ExitCode = exit ?? ExitCode.Failure;
            }
            catch (CommandLineException ex)
            {
              // Each line of a multi-line parse error is logged as a separate error entry.
              foreach (var error in StringUtil.SplitByNewLine(ex.Message)) logger.Error(error);
              exitCodeController.ExitCode = ExitCode.Failure;
            }
            catch (NoConsoleOutputException)
            {
            }
          });
      }
    }

    /// <summary>
    /// Timeline configurations get ".dtt" and all others ".dtp". DoneStrategy uses this only when
    /// it has to generate a snapshot name.
    /// </summary>
    private static string GetDefaultExtensionWithDot(ProfileConfiguration configuration)
    {
      return configuration.Info is TimelineInfo ? ".dtt" : ".dtp";
    }
  }
}
