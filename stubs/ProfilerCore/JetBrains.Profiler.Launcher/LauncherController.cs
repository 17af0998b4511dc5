// Stand-in for the memory profiler's launcher: runs a program under the core. No native core measures anything here: the
// profile starts the configured program, follows the processes it starts (where /proc lists them) when child processes
// are profiled, tells of a core connected to each, and when a followed process ends it writes that process's snapshot
// as a plain record (process, time, garbage collections seen: none, whether allocations were collected, and that the
// heap holds no objects) and tells of it. The profile finishes with the program's exit code when no followed process is
// left; when its lifetime ends first, the processes are killed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using JetBrains.Application.Progress;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Identities;
using JetBrains.Profiler.Profile;
using JetBrains.Profiler.Profile.Bridge;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Util;

namespace JetBrains.Profiler.Launcher
{
  public static class LauncherController
  {
    /// <summary>Starts the program of the configuration; the profile goes to the action before any of its news.</summary>
    public static void RunProfiler(ProfileConfiguration configuration, Lifetime lifetime, IHostManager hostManager, IProgressIndicator progress, Action<IProfile> onStart)
    {
      var profile = new MemoryProfile(configuration, lifetime);
      onStart(profile);
      profile.Start();
    }

    private sealed class MemoryProfile : IProfile
    {
      private readonly object myLock = new object();
      private readonly ProfileConfiguration myConfiguration;
      private readonly Lifetime myLifetime;
      private readonly FileSystemPath mySnapshotsFolder;
      private readonly List<Profilee> myProfilees = new List<Profilee>();
      private Process myRoot;
      private bool myFinished;

      public MemoryProfile(ProfileConfiguration configuration, Lifetime lifetime)
      {
        myConfiguration = configuration;
        myLifetime = lifetime;
        mySnapshotsFolder = FileSystemDefinition.CreateTemporaryDirectory(null);
        lifetime.OnTermination(() =>
        {
          KillAll();
          Finish();
          mySnapshotsFolder.Delete();
        });
      }

      public ISignal<CoreConnectedEventArgs> CoreConnected { get; } = new Signal<CoreConnectedEventArgs>();

      public ISignal<ResponsibilityEventArgs<SnapshotDoneEventArgs>> SnapshotDone { get; } = new Signal<ResponsibilityEventArgs<SnapshotDoneEventArgs>>();

      public ISignal<int> Finished { get; } = new Signal<int>();

      public void Start()
      {
        var argument = (StandaloneArgument) myConfiguration.Argument;
        var startInfo = new ProcessStartInfo(argument.FileName, argument.Arguments ?? "")
        {
          UseShellExecute = false,
          CreateNoWindow = argument.CreateNoWindow,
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
        Follow(myRoot.Id, FileSystemPath.Parse(argument.FileName));
        new Thread(() => Watch(argument.ProfileChildProcesses)) {IsBackground = true, Name = "Profiled processes"}.Start();
      }

      private void Follow(int processId, FileSystemPath executable)
      {
        var profilee = new Profilee(processId, executable);
        lock (myLock)
          myProfilees.Add(profilee);
        CoreConnected.Fire(new CoreConnectedEventArgs(profilee.Core, processId, executable));
      }

      private void Watch(bool followChildren)
      {
        while (myLifetime.IsAlive)
        {
          Profilee[] alive;
          lock (myLock)
            alive = myProfilees.Where(p => !p.Done).ToArray();
          if (alive.Length == 0)
            break;
          if (followChildren)
            foreach (var child in Children(alive.Select(p => p.Id)))
              Follow(child.Key, child.Value);
          foreach (var profilee in alive.Where(p => !IsRunning(p.Id)))
          {
            profilee.Done = true;
            SaveSnapshot(profilee);
          }
          Thread.Sleep(100);
        }
        Finish();
      }

      private bool IsRunning(int processId)
      {
        if (myRoot != null && processId == myRoot.Id)
          return !myRoot.HasExited;
        var stat = "/proc/" + processId + "/stat";
        if (File.Exists(stat))
          return !File.ReadAllText(stat).Substring(File.ReadAllText(stat).LastIndexOf(')') + 2).StartsWith("Z");
        try
        {
          return !Process.GetProcessById(processId).HasExited;
        }
        catch (ArgumentException)
        {
          return false;
        }
      }

      /// <summary>The processes not followed yet whose parent is one of those given, with their executables.</summary>
      private Dictionary<int, FileSystemPath> Children(IEnumerable<int> parents)
      {
        var result = new Dictionary<int, FileSystemPath>();
        if (!Directory.Exists("/proc"))
          return result;
        var parentIds = new HashSet<int>(parents);
        foreach (var folder in Directory.GetDirectories("/proc"))
        {
          if (!int.TryParse(Path.GetFileName(folder), out var id))
            continue;
          try
          {
            var text = File.ReadAllText(Path.Combine(folder, "stat"));
            var fields = text.Substring(text.LastIndexOf(')') + 2).Split(' ');
            lock (myLock)
              if (!parentIds.Contains(int.Parse(fields[1])) || myProfilees.Any(p => p.Id == id))
                continue;
            var exe = new FileInfo(Path.Combine(folder, "exe"));
            result[id] = FileSystemPath.Parse(Process.GetProcessById(id).MainModule?.FileName ?? exe.FullName);
          }
          catch (Exception)
          {
            // gone meanwhile, or not ours to look into
          }
        }
        return result;
      }

      private void SaveSnapshot(Profilee profilee)
      {
        var info = myConfiguration.Info as MemoryInfo;
        var index = profilee.Snapshots++;
        var file = mySnapshotsFolder / $"{profilee.Id}-{index}.dmw.raw";
        File.WriteAllText(file.FullPath,
          $"process: {profilee.Id} {profilee.Executable}\n" +
          $"taken: {DateTime.Now:O}\n" +
          "gc: 0\n" +
          $"allocations: {(info != null && info.CollectAllocations == Collect.Enabled ? "collected" : "not collected")}\n" +
          "objects: none (the stand-in core measures nothing)\n");
        var identity = new SnapshotIdentity(profilee.Core, Guid.NewGuid(), (uint) index, profilee.Id, profilee.Executable.Name);
        SnapshotDone.Fire(new ResponsibilityEventArgs<SnapshotDoneEventArgs>(new SnapshotDoneEventArgs(file, identity)));
      }

      private void KillAll()
      {
        Profilee[] alive;
        lock (myLock)
          alive = myProfilees.Where(p => !p.Done).ToArray();
        foreach (var profilee in alive)
        {
          try
          {
            Process.GetProcessById(profilee.Id).Kill();
          }
          catch (Exception)
          {
            // ended meanwhile
          }
        }
      }

      private void Finish()
      {
        lock (myLock)
        {
          if (myFinished)
            return;
          myFinished = true;
        }
        var exitCode = 0;
        if (myRoot != null)
        {
          myRoot.WaitForExit();
          exitCode = myRoot.ExitCode;
        }
        Finished.Fire(exitCode);
      }

      private sealed class Profilee
      {
        public Profilee(int id, FileSystemPath executable)
        {
          Id = id;
          Executable = executable;
        }

        public int Id { get; }

        public FileSystemPath Executable { get; }

        public CoreIdentity Core { get; } = new CoreIdentity(Guid.NewGuid());

        public bool Done { get; set; }

        public int Snapshots { get; set; }
      }
    }
  }
}
