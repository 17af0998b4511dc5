// Stand-in for the profiler's running measurement session. No native core measures anything here: the session starts
// the configured program (or watches the process it attaches to), follows the child processes whose names the scope's
// filters include (where /proc lists the processes), and when a followed process ends, or measuring stops, it writes
// that process's snapshot as a plain text record (process, times, kind of measurement) into the snapshot folder and
// hands it to the results handler. The session finishes when no followed process is left, or when the cores exit or
// are killed. The product's viewers are told before profiling starts, with a lifetime that ends when it has finished.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Profiler;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.Identities;
using JetBrains.Profiler.Launcher;
using JetBrains.Profiler.Profile;
using JetBrains.Profiler.Profile.Bridge;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Util;

namespace JetBrains.ProfilingInstance
{
  public class MeasureProfilingInstance : IHostProfileSubscription
  {
    private readonly object myLock = new object();
    private readonly ProfileConfiguration myConfiguration;
    private readonly IProfilerResultsHandler myHandler;
    private readonly FileSystemPath mySnapshotsDirectory;
    private readonly Process myRoot;
    private readonly bool myLaunched;
    private readonly Regex myChildFilter;
    private readonly List<Profilee> myProfilees = new List<Profilee>();
    private readonly ManualResetEvent myFinished = new ManualResetEvent(false);
    private readonly LifetimeDefinition myProfilerLifetime = new LifetimeDefinition();
    private bool myMeasuring = true;
    private bool myDetached;
    private bool myCompleted;

    public MeasureProfilingInstance(ProfileConfiguration configuration, bool isAttach, IHostManager hostManager, IHostUI hostUI,
      IThreading threading, IProgressIndicator progress, IProfilerResultsHandler handler, IResultsHandlersModifier modifier,
      ICustomProfilingViewer[] viewers)
    {
      myConfiguration = configuration;
      myHandler = handler;
      mySnapshotsDirectory = viewers.OfType<CustomSnapshotDirectoriesController>().FirstOrDefault()?.SnapshotsDirectory
                             ?? FileSystemPath.Parse(Path.GetTempPath());
      foreach (var viewer in viewers)
        viewer.BeforeProfilingStarted(myProfilerLifetime.Lifetime, this);
      try
      {
        string name;
        if (isAttach)
        {
          var argument = (AttachArgument) configuration.Argument;
          try
          {
            myRoot = Process.GetProcessById(argument.ProcessId);
          }
          catch (ArgumentException exception)
          {
            throw new LauncherException($"Unable to attach to the process {argument.ProcessId}: it is not running", exception);
          }
          name = myRoot.ProcessName;
        }
        else
        {
          var argument = (StandaloneArgument) configuration.Argument;
          var startInfo = new ProcessStartInfo(argument.FileName, argument.Arguments ?? "")
          {
            UseShellExecute = false,
            WorkingDirectory = argument.WorkingDirectory ?? Environment.CurrentDirectory
          };
          try
          {
            myRoot = Process.Start(startInfo);
          }
          catch (Win32Exception exception)
          {
            throw new LauncherException($"Unable to start {argument.FileName}: {exception.Message}", exception);
          }
          myLaunched = true;
          name = Path.GetFileName(argument.FileName);
          if (argument.ProfileChildProcesses)
            myChildFilter = ChildFilter(argument.Scope?.ProcessFilters);
        }
        Follow(myRoot.Id, name);
      }
      catch (LauncherException)
      {
        myProfilerLifetime.Terminate();
        throw;
      }
      new Thread(Watch) {IsBackground = true, Name = "Profiled processes"}.Start();
    }

    /// <summary>True when the session finished within the time.</summary>
    public bool WaitForProfilingFinished(TimeSpan timeout) =>
      timeout.TotalMilliseconds >= int.MaxValue ? myFinished.WaitOne() : myFinished.WaitOne(timeout);

    public void ExecuteOrQueueCoreCommand(MeasureCoreCommand command)
    {
      if (command == MeasureCoreCommand.ExitCore)
      {
        lock (myLock)
          myDetached = true;
        Complete();
        return;
      }
      lock (myLock)
      {
        if (!myMeasuring)
          return;
        foreach (var profilee in myProfilees.Where(p => !p.Done))
          SaveSnapshot(profilee);
        myMeasuring = false;
      }
    }

    /// <summary>Ends the session at once, without snapshots.</summary>
    public void KillAllCores()
    {
      lock (myLock)
      {
        myMeasuring = false;
        myDetached = true;
      }
      Complete();
    }

    private static Regex ChildFilter(ProcessFilterArgument[] filters)
    {
      var masks = (filters ?? new ProcessFilterArgument[0]).Where(f => f.Type == FilterType.Include)
        .Select(f => Regex.Escape(f.ProcessNameFilter).Replace(@"\*", ".*").Replace(@"\?", ".")).ToList();
      return new Regex("^(" + (masks.Count > 0 ? string.Join("|", masks) : ".*") + ")$", RegexOptions.IgnoreCase);
    }

    private void Follow(int processId, string name)
    {
      lock (myLock)
      {
        if (myProfilees.Any(p => p.Id == processId))
          return;
        myProfilees.Add(new Profilee(processId, name));
      }
      myHandler.OnCoreConnected(new CoreIdentity(Guid.NewGuid()), new ProfileeProcessInfo(processId, name));
    }

    private void Watch()
    {
      try
      {
        while (true)
        {
          lock (myLock)
            if (myDetached)
              return;
          if (myChildFilter != null)
            foreach (var child in Descendants())
              if (myChildFilter.IsMatch(child.Value))
                Follow(child.Key, child.Value);
          lock (myLock)
          {
            foreach (var profilee in myProfilees.Where(p => !p.Done && HasExited(p.Id)))
            {
              if (myMeasuring)
                SaveSnapshot(profilee);
              profilee.Done = true;
            }
            if (myProfilees.All(p => p.Done))
              break;
          }
          Thread.Sleep(50);
        }
      }
      catch (Exception exception)
      {
        myHandler.OnHostAlert(new AlertEventArgs(AlertSeverity.Fatal, exception.Message));
      }
      Complete();
    }

    private bool HasExited(int processId)
    {
      if (myLaunched && processId == myRoot.Id)
        return myRoot.HasExited;
      if (Directory.Exists("/proc"))
      {
        var status = ReadStat(processId);
        return status == null || status[0] == "Z" || status[0] == "X";
      }
      try
      {
        return Process.GetProcessById(processId).HasExited;
      }
      catch (ArgumentException)
      {
        return true;
      }
    }

    /// <summary>The fields of /proc/pid/stat after the name: state, parent id, ...; null when the process is gone.</summary>
    private static string[] ReadStat(int processId)
    {
      try
      {
        var stat = File.ReadAllText($"/proc/{processId}/stat");
        return stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
      }
      catch (IOException)
      {
        return null;
      }
    }

    /// <summary>The living descendants of the followed processes, by id, with their names; none where /proc doesn't list processes.</summary>
    private Dictionary<int, string> Descendants()
    {
      var descendants = new Dictionary<int, string>();
      if (!Directory.Exists("/proc"))
        return descendants;
      var parents = new Dictionary<int, int>();
      foreach (var directory in Directory.GetDirectories("/proc"))
        if (int.TryParse(Path.GetFileName(directory), out var id) && ReadStat(id) is { } stat && int.TryParse(stat[1], out var parent))
          parents[id] = parent;
      HashSet<int> ancestors;
      lock (myLock)
        ancestors = new HashSet<int>(myProfilees.Select(p => p.Id));
      for (var found = true; found;)
      {
        found = false;
        foreach (var pair in parents.Where(p => ancestors.Contains(p.Value) && ancestors.Add(p.Key)))
        {
          found = true;
          try
          {
            descendants[pair.Key] = File.ReadAllText($"/proc/{pair.Key}/comm").Trim();
          }
          catch (IOException)
          {
          }
        }
      }
      return descendants;
    }

    private void SaveSnapshot(Profilee profilee)
    {
      var info = myConfiguration.Info;
      // The name takes the extension of the profiler's snapshots, .dtt for timeline and .dtp for
      // the rest, but the file holds only the text lines below. The profiler's own core instead
      // writes measured call and time data into such files in its snapshot format, which its
      // viewer opens.
      var file = mySnapshotsDirectory.Combine(Guid.NewGuid().ToString("N") + (info is TimelineInfo ? ".dtt" : ".dtp"));
      var measurement = info is PerformanceInfo performance ? $"{performance.MeasureType}, {performance.MeterKind} time" : info?.GetType().Name;
      File.WriteAllLines(file.FullPath, new[]
      {
        $"Process: {profilee.Id} {profilee.Name}",
        $"Measurement: {measurement}",
        $"From: {profilee.Start:o}",
        $"To: {DateTime.Now:o}",
        "No performance data: the profiler core is a stand-in that measures nothing."
      });
      myHandler.OnSnapshotDone(new SnapshotDoneEventArgs(file, new SnapshotIdentity(profilee.Id, profilee.Name)), new ProfileeProcessInfo(profilee.Id, profilee.Name));
    }

    private void Complete()
    {
      lock (myLock)
      {
        if (myCompleted)
          return;
        myCompleted = true;
      }
      myHandler.OnProfilingFinished(timeout =>
        myLaunched && myRoot.WaitForExit(timeout.TotalMilliseconds >= int.MaxValue ? -1 : (int) timeout.TotalMilliseconds) ? myRoot.ExitCode : (int?) null);
      myFinished.Set();
      myProfilerLifetime.Terminate();
    }

    private sealed class Profilee
    {
      public Profilee(int id, string name)
      {
        Id = id;
        Name = name;
      }

      public int Id { get; }

      public string Name { get; }

      public DateTime Start { get; } = DateTime.Now;

      public bool Done { get; set; }
    }
  }
}
