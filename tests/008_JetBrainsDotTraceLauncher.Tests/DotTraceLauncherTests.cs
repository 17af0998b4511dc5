/*
 * Drives the profiler launcher end to end against small shell scripts: Script writes each target,
 * Run starts the launcher and returns its exit code with the combined output, and StoredSnapshots
 * lists what the Snapshots folder holds afterwards. The tests check argument passing, the
 * snapshot's name and measurement, the entry in the recent-snapshots model, and that bad command
 * lines and unstartable files leave nothing stored.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JetBrains.DotTraceLauncher.Descriptors;
using NUnit.Framework;

namespace JetBrains.DotTraceLauncher.Tests
{
  /// <summary>
  /// Each job runs the launcher with mono, as a user starts it, with a home folder of its own: the snapshot store and
  /// the list of recent snapshots are under it.
  /// </summary>
  [TestFixture]
  public class DotTraceLauncherTests
  {
    private string myHome;

    [SetUp]
    public void CreateHome()
    {
      myHome = Path.Combine(Path.GetTempPath(), "launcher-" + Path.GetRandomFileName());
      Directory.CreateDirectory(myHome);
    }

    [TearDown]
    public void DeleteHome() => Directory.Delete(myHome, true);

    private int Run(out string output, params string[] args)
    {
      // Each argument is wrapped in quotes, so "b c" reaches the target as one argument.
      var startInfo = new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
      {
        UseShellExecute = false,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
        WorkingDirectory = myHome
      };
      // With XDG_DATA_HOME removed, the XDG default of HOME/.local/share applies, which is where
      // the recent-snapshots model is read in the test below.
      startInfo.EnvironmentVariables["HOME"] = myHome;
      startInfo.EnvironmentVariables.Remove("XDG_DATA_HOME");
      using (var process = Process.Start(startInfo))
      {
        // Both streams are read in the background, so the wait cannot stall on a full pipe.
        var standardOutput = process.StandardOutput.ReadToEndAsync();
        var standardError = process.StandardError.ReadToEndAsync();
        // A run longer than 60000 ms is killed, and the assertion below then fails the test with
        // the output gathered so far instead of hanging.
        if (!process.WaitForExit(60000))
          process.Kill();
        output = standardOutput.Result + standardError.Result;
        Assert.That(process.HasExited && process.ExitCode >= 0, Is.True, "The launcher did not end: " + output);
        return process.ExitCode;
      }
    }

    private string Script(string name, string body)
    {
      var path = Path.Combine(myHome, name);
      File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
      // Waiting for chmod makes the script executable before the launcher starts it.
      Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
      return path;
    }

    private string[] StoredSnapshots() =>
      Directory.Exists(Path.Combine(myHome, "Snapshots")) ? Directory.GetFiles(Path.Combine(myHome, "Snapshots"), "*", SearchOption.AllDirectories) : new string[0];

    [Test]
    public void HelpShowsTheUsageOfTheOptionsAndEnds()
    {
      Assert.That(Run(out var output, "help"), Is.EqualTo(0));

      Assert.That(output, Does.StartWith("dotTrace: Help\nUsage: ConsoleProfiler")
        .And.Contain("--profiling-type=<Sampling|Tracing|LineByLine|Timeline>").And.Contain("<executable>").And.Contain("--enable_core_logs"));
    }

    [Test]
    public void ProfilingMovesTheSnapshotIntoTheStoreAndListsItAsRecent()
    {
      var work = Directory.CreateDirectory(Path.Combine(myHome, "work")).FullName;
      // The script records its first two arguments and its working folder, so the check below can
      // tell how the launcher passed them on.
      var app = Script("app.sh", "echo \"$1|$2|$(pwd)\" > args.txt\nsleep 0.3");

      Assert.That(Run(out var output, "--work-dir", work, app, "a", "b c"), Is.EqualTo(0), output);

      // With work at W, the record reads "a|b c|W": two arguments with the space kept, run in the
      // folder given by --work-dir.
      Assert.That(File.ReadAllText(Path.Combine(work, "args.txt")).Trim(), Is.EqualTo("a|b c|" + work));
      var snapshot = StoredSnapshots().Single();
      Assert.That(Path.GetFileName(snapshot), Is.EqualTo("app.sh.dtp"));
      // The snapshot's folder is named after the script, followed by a time stamp that begins with
      // the year.
      Assert.That(Path.GetFileName(Path.GetDirectoryName(snapshot)), Does.StartWith("app.sh " + DateTime.Now.Year));
      Assert.That(File.ReadAllText(snapshot), Does.Contain("Measurement: Sampling"));

      var recent = XDocument.Load(Path.Combine(myHome, ".local/share/JetBrains/DotTraceLauncher/dotTrace/recentSnapshots.model"));
      // Keeps the keys whose Type ends in RecentSnapshotSettingsKey and turns each into a
      // Name-to-Value dictionary of its entries; Single below requires exactly one such key.
      var entries = recent.Root.Elements("Key").Where(key => ((string) key.Attribute("Type")).EndsWith(".RecentSnapshotSettingsKey"))
        .Select(key => key.Elements("Entry").ToDictionary(e => (string) e.Attribute("Name"), e => (string) e.Attribute("Value"))).ToList();
      Assert.That(entries.Single()["IndexFilePath"], Is.EqualTo(snapshot));
      Assert.That(entries.Single()["Name"], Is.EqualTo("app.sh"));
      Assert.That(entries.Single()["State"], Is.EqualTo("Temporary"));
    }

    [Test]
    public void TheProfilingTypeChoosesTheMeasurement()
    {
      var app = Script("app.sh", "exit 0");

      Assert.That(Run(out var timeline, "--profiling-type=Timeline", app), Is.EqualTo(0), timeline);
      Assert.That(Run(out var tracing, "--profiling-type=Tracing", app), Is.EqualTo(0), tracing);

      var snapshots = StoredSnapshots();
      // Timeline writes a .dtt file and Tracing a .dtp file, so two runs of the same script leave
      // one of each.
      Assert.That(snapshots.Select(Path.GetFileName), Is.EquivalentTo(new[] {"app.sh.dtt", "app.sh.dtp"}));
      Assert.That(File.ReadAllText(snapshots.Single(s => s.EndsWith(".dtp"))), Does.Contain("Measurement: Tracing"));
    }

    [Test]
    public void CommandLineErrorsAreShownWithTheUsageAndNothingRuns()
    {
      var app = Script("app.sh", "touch ran");

      // Both errors end with exit code 0, the message is followed by the usage text, and the
      // script never runs, so neither the ran file nor a snapshot appears.
      Assert.That(Run(out var missing, Path.Combine(myHome, "missing.sh")), Is.EqualTo(0));
      Assert.That(Run(out var badType, "--profiling-type=Memory", app), Is.EqualTo(0));

      Assert.That(missing, Does.StartWith("dotTrace: File '" + Path.Combine(myHome, "missing.sh")).And.Contain("does not exist\nUsage: ConsoleProfiler"));
      Assert.That(badType, Does.StartWith("dotTrace: Invalid value 'Memory' for --profiling-type\nUsage: ConsoleProfiler"));
      Assert.That(File.Exists(Path.Combine(myHome, "ran")), Is.False);
      Assert.That(StoredSnapshots(), Is.Empty);
    }

    [Test]
    public void AnApplicationThatCannotStartFailsTheProfileWithExitCode1()
    {
      var notExecutable = Path.Combine(myHome, "notes.txt");
      File.WriteAllText(notExecutable, "no program");

      // A text file without the execute bit cannot be started, which gives exit code 1 and stores
      // no snapshot.
      Assert.That(Run(out var output, notExecutable), Is.EqualTo(1));

      Assert.That(output, Does.Contain("Unable to start " + notExecutable));
      Assert.That(StoredSnapshots(), Is.Empty);
    }
  }
}
