// Stand-in for the coverage tool's launcher of an application under the coverage core, which measures nothing here: it
// starts the configuration's program, tells the handler of a core connected to it, and when the program ends it writes
// the snapshot of the run (in the workspace's snapshot format, which is why it stands beside it; no member is covered),
// tells of it, and finishes with the program's exit code. The viewer is told before the program starts, with a lifetime
// that ends when the run has finished.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using JetBrains.Application;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Lifetimes;
using JetBrains.Profiler;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.Identities;
using JetBrains.Profiler.Launcher;
using JetBrains.Profiler.Profile;
using JetBrains.Profiler.Profile.Bridge;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.ProfilingInstance;
using JetBrains.Util;

namespace JetBrains.dotCover.Core.ProfilerLauncher
{
  [ShellComponent]
  public class ProfilerLauncher : IProfilerLauncher
  {
    private readonly IRawConfigurationConverter myConverter;

    public ProfilerLauncher(IRawConfigurationConverter converter)
    {
      myConverter = converter;
    }

    public void StartProfiling(ICoverageConfiguration configuration, IProfilerResultsHandler handler, ICustomProfilingViewer viewer, IHostUI ui)
    {
      if (!(myConverter.Convert(configuration).Argument is StandaloneArgument argument) || string.IsNullOrEmpty(argument.FileName))
        throw new LauncherException("No application to cover is set");
      var run = new LifetimeDefinition();
      viewer?.BeforeProfilingStarted(run.Lifetime, new Subscription());
      Process process;
      try
      {
        process = Process.Start(new ProcessStartInfo(argument.FileName, argument.Arguments ?? "")
        {
          UseShellExecute = false,
          WorkingDirectory = string.IsNullOrEmpty(argument.WorkingDirectory) ? Environment.CurrentDirectory : argument.WorkingDirectory
        });
      }
      catch (Win32Exception exception)
      {
        run.Terminate();
        throw new LauncherException($"Unable to start {argument.FileName}: {exception.Message}", exception);
      }
      var processInfo = new ProfileeProcessInfo(process.Id, Path.GetFileName(argument.FileName));
      handler.OnCoreConnected(new CoreIdentity(Guid.NewGuid()), processInfo);
      new Thread(() =>
      {
        process.WaitForExit();
        var snapshot = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dcvr");
        new CoverageSnapshot(new CoveredMember[0]).Write(snapshot);
        handler.OnSnapshotDone(new SnapshotDoneEventArgs(FileSystemPath.Parse(snapshot), new SnapshotIdentity(processInfo.ProcessId, processInfo.Name)), processInfo);
        handler.OnProfilingFinished(timeout => process.ExitCode);
        run.Terminate();
      }) {IsBackground = true, Name = "Covered application"}.Start();
    }

    private sealed class Subscription : IHostProfileSubscription
    {
    }
  }
}
