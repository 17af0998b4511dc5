/*
 * Drives the console profiler's Main directly, with command lines in both the new command style
 * and the older slash-key style. Each test runs small shell scripts written into its own temporary
 * folder. Run swaps stdout and stderr for one StringWriter and restores them in finally, so the
 * console is left as it was. The tests check exit codes, the snapshot files left behind and the
 * messages printed. The exit code 1024 marks a profiler failure. Command-line errors and refused
 * commands are expected to return 0 with a message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using JetBrains.dotTrace.ConsoleProfiler.Descriptors;
using NUnit.Framework;

namespace JetBrains.dotTrace.ConsoleProfiler.Tests
{
  /// <summary>
  /// Each job runs through the program's Main, in this process, with its output captured. The update check is off.
  /// </summary>
  [TestFixture]
  public class ConsoleProfilerTests
  {
    /// <summary>
    /// The folder is new for each test. Path.GetRandomFileName gives a random name, so repeated
    /// runs do not collide.
    /// </summary>
    private string myDir;

    [SetUp]
    public void CreateFolder()
    {
      myDir = Path.Combine(Path.GetTempPath(), "console-profiler-" + Path.GetRandomFileName());
      Directory.CreateDirectory(myDir);
    }

    [TearDown]
    public void DeleteFolder() => Directory.Delete(myDir, true);

    /// <summary>
    /// Both streams go to one writer, so messages keep the order in which they were written,
    /// whatever the stream. The out value is assigned in finally, so it is set even when Main
    /// throws, though the exception still propagates.
    /// </summary>
    private static int Run(out string output, params string[] args)
    {
      var stdout = Console.Out;
      var stderr = Console.Error;
      var writer = new StringWriter();
      Console.SetOut(writer);
      Console.SetError(writer);
      try
      {
        return Program.Main(args);
      }
      finally
      {
        Console.SetOut(stdout);
        Console.SetError(stderr);
        output = writer.ToString();
      }
    }

    /// <summary>
    /// A shebang line and a trailing newline wrap the body. The script is returned only after chmod
    /// has exited, so it is runnable by then.
    /// </summary>
    private string Script(string name, string body)
    {
      var path = Path.Combine(myDir, name);
      File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
      Process.Start("chmod", "+x " + path).WaitForExit();
      return path;
    }

    /// <summary>
    /// The pattern "*.dt?" counts both .dtp and .dtt snapshots but not the scripts or text files.
    /// Ordinal sorting puts "snap-2.dtp" before "snap.dtp".
    /// </summary>
    private string[] Snapshots(string folder) => Directory.GetFiles(folder, "*.dt?").Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();

    [Test]
    public void HelpAndNoArgumentsShowTheUsageOfTheOptionClasses()
    {
      // Running with no arguments and running "help" must both succeed and print identical text.
      Assert.That(Run(out var noArguments), Is.EqualTo(0));
      Assert.That(Run(out var help, "help"), Is.EqualTo(0));

      Assert.That(help, Is.EqualTo(noArguments));
      Assert.That(help, Does.Contain("Usage: dotTrace.sh <command> [options]").And.Contain("start [options] <executable> [<arguments>...]")
        .And.Contain("--framework=<Mono|NetCore>").And.Contain("--profiling-type=<Timeline|Sampling>")
        .And.Contain("<old-options-style>").And.Contain("--app=<file>")
        .And.Contain("dotTrace.sh start --framework=NetCore --save-to=snapshot.dtp --profiling-type=Sampling MyApp")
        .And.Contain("1024 = Failure")
        .And.Contain("its own exit codes: 0 for success and 1024 for failure").And.Contain("returns 1024 even if --propagate-exit-code was specified"));
      // The help must not offer attach or xmlfile, which a later test shows are refused on this
      // system.
      Assert.That(help, Does.Not.Contain("attach [options]").And.Not.Contain("xmlfile"));
    }

    [Test]
    public void StartProfilesTheApplicationAndItsChildrenNamesTheSnapshotsAndPropagatesTheExitCode()
    {
      var work = Directory.CreateDirectory(Path.Combine(myDir, "work")).FullName;
      // The script records its first two arguments and its working directory, runs two sleeps one
      // after the other, and exits with 3.
      var app = Script("app.sh", "echo \"$1|$2|$(pwd)\" > args.txt\nsleep 0.5\nsleep 0.5\nexit 3");

      // "b c" is one argument containing a space. --work-dir takes its value as the next argument,
      // unlike the options written with "=".
      var code = Run(out var output, "start", "--no-check-for-updates", "--framework=NetCore", "--save-to=" + Path.Combine(myDir, "snap.dtp"),
        "--profile-child", "--propagate-exit-code", "--work-dir", work, app, "a", "b c");

      // Passing output as the message shows what the profiler printed if the exit code differs
      // from the script's 3.
      Assert.That(code, Is.EqualTo(3), output);
      // The recorded line shows that "b c" reached the script unsplit and that the script ran in
      // the work folder.
      Assert.That(File.ReadAllText(Path.Combine(work, "args.txt")).Trim(), Is.EqualTo("a|b c|" + work));
      // Three snapshots are expected: the base name for the script and numbered ones for the two
      // sleep children.
      Assert.That(Snapshots(myDir), Is.EqualTo(new[] {"snap-2.dtp", "snap-3.dtp", "snap.dtp"}));
      Assert.That(output, Does.Contain("Collected snapshots:"));
      // No --profiling-type was given, so on NetCore the snapshot records sampling on CPU time.
      Assert.That(File.ReadAllText(Path.Combine(myDir, "snap.dtp")), Does.Contain("Measurement: Sampling, Cpu time"));
    }

    [Test]
    public void StartWithoutPropagationReturnsSuccessAndNamesTheSnapshotInTheFolder()
    {
      var app = Script("app.sh", "exit 3");

      // Here --save-to names a folder, so the profiler chooses the file name. With Mono and
      // Timeline the extension is .dtt.
      var code = Run(out var output, "start", "--no-updates", "--framework=Mono", "--profiling-type=Timeline", "--save-to=" + myDir, app);

      // Without --propagate-exit-code the script's exit code 3 is dropped and the profiler returns
      // 0.
      Assert.That(code, Is.EqualTo(0), output);
      Assert.That(Snapshots(myDir).Single(), Does.EndWith(".dtt"));
    }

    [Test]
    public void StartWithAnEmptySaveToNamesTheSnapshotInTheCurrentFolder()
    {
      var app = Script("app.sh", "exit 0");
      var current = Environment.CurrentDirectory;
      // An empty --save-to falls back to the current directory. It is switched to the test folder
      // here and restored in finally so later tests are unaffected.
      Environment.CurrentDirectory = myDir;
      try
      {
        Assert.That(Run(out var output, "start", "--no-updates", "--framework=NetCore", "--save-to=", app), Is.EqualTo(0), output);
      }
      finally
      {
        Environment.CurrentDirectory = current;
      }

      Assert.That(Snapshots(myDir).Single(), Does.EndWith(".dtp"));
    }

    [Test]
    public void StartRefusesRuntimesAndProfilingTypesThatDoNotGoTogether()
    {
      var app = Script("app.sh", "exit 0");

      // Mono with no profiling type is refused as Sampling, and NetCore refuses Timeline. Both
      // return 1024 and leave no snapshot.
      Assert.That(Run(out var mono, "start", "--no-updates", "--framework=Mono", "--save-to=" + myDir, app), Is.EqualTo(1024));
      Assert.That(Run(out var core, "start", "--no-updates", "--framework=NetCore", "--profiling-type=Timeline", "--save-to=" + myDir, app), Is.EqualTo(1024));

      Assert.That(mono, Does.Contain("Sampling profiling type is not applicable to a Mono application"));
      Assert.That(core, Does.Contain("Timeline profiling type is not applicable to a NetCore application"));
      Assert.That(Snapshots(myDir), Is.Empty);
    }

    [Test]
    public void StartRefusesAnOutputPathThatIsNotWritableOrAlreadyThere()
    {
      var app = Script("app.sh", "exit 0");
      var snapshot = Path.Combine(myDir, "snap.dtp");
      File.WriteAllText(snapshot, "old");

      // No new file can be created under /proc, so this run fails with 1024.
      Assert.That(Run(out var unwritable, "start", "--no-updates", "--framework=NetCore", "--save-to=/proc/snap.dtp", app), Is.EqualTo(1024));
      // An existing snapshot is refused unless --overwrite is given. With it, the text "old" is
      // replaced by a snapshot starting with "Process:".
      Assert.That(Run(out var existing, "start", "--no-updates", "--framework=NetCore", "--save-to=" + snapshot, app), Is.EqualTo(1024));
      Assert.That(Run(out var overwritten, "start", "--no-updates", "--framework=NetCore", "--overwrite", "--save-to=" + snapshot, app), Is.EqualTo(0));

      Assert.That(unwritable, Does.Contain("Cannot create /proc/snap.dtp file."));
      Assert.That(existing, Does.Contain("already exists"));
      Assert.That(File.ReadAllText(snapshot), Does.StartWith("Process:"), overwritten);
    }

    [Test]
    public void StartTakesTheSnapshotByTimeoutWhileTheApplicationRuns()
    {
      var app = Script("app.sh", "sleep 2");

      // "300ms" is a duration with a unit. The script sleeps 2 seconds, so the timeout ends
      // profiling while it still runs. Without --profile-child, the sleep child adds no snapshot.
      var code = Run(out var output, "start", "--no-updates", "--framework=NetCore", "--timeout=300ms", "--save-to=" + Path.Combine(myDir, "t.dtp"), app);

      Assert.That(code, Is.EqualTo(0), output);
      Assert.That(output, Does.Contain("Profiling is successfully finished by timeout"));
      Assert.That(Snapshots(myDir), Is.EqualTo(new[] {"t.dtp"}));
    }

    [Test]
    public void StartReportsCommandLineErrorsAndRunsNothing()
    {
      var app = Script("app.sh", "touch ran");

      // These mistakes are reported with exit code 0, not 1024. The script, which would create
      // "ran" in the current directory, must never start.
      Assert.That(Run(out var noFramework, "start", "--no-updates", app), Is.EqualTo(0));
      Assert.That(Run(out var badTimeout, "start", "--no-updates", "--framework=NetCore", "--timeout=soon", app), Is.EqualTo(0));
      Assert.That(Run(out var noFile, "start", "--no-updates", "--framework=NetCore", Path.Combine(myDir, "missing")), Is.EqualTo(0));

      Assert.That(noFramework, Does.Contain("Missing required option --framework"));
      Assert.That(badTimeout, Does.Contain("Invalid value 'soon' for --timeout"));
      Assert.That(noFile, Does.Contain("does not exist"));
      Assert.That(File.Exists(Path.Combine(Environment.CurrentDirectory, "ran")), Is.False);
    }

    [Test]
    public void AttachAndXmlFileCommandsAreRefusedOffWindows()
    {
      // Both commands are refused with exit code 0 and a message naming the command.
      Assert.That(Run(out var attach, "attach", "1234", "--no-updates"), Is.EqualTo(0));
      Assert.That(Run(out var xml, "xmlfile", "config.xml", "--no-updates"), Is.EqualTo(0));

      Assert.That(attach, Does.Contain("The command 'attach' is not supported on this system"));
      Assert.That(xml, Does.Contain("The command 'xmlfile' is not supported on this system"));
    }

    [Test]
    public void OldStyleStartsTheApplicationFromItsKeys()
    {
      var app = Script("app.sh", "echo \"$1|$2\" > \"$3\"\nexit 5");
      var seen = Path.Combine(myDir, "seen.txt");

      // Old style: the first argument is the snapshot path and /app the program. /args is one
      // string split shell-style, so "y z" stays one argument and the seen path becomes the third.
      // /transparent_exit_code passes the script's 5 through.
      var code = Run(out var output, Path.Combine(myDir, "old.dtp"), "/app=" + app, "/args=x \"y z\" " + seen, "/transparent_exit_code", "/no-check-for-updates");

      Assert.That(code, Is.EqualTo(5), output);
      Assert.That(File.ReadAllText(seen).Trim(), Is.EqualTo("x|y z"));
      Assert.That(Snapshots(myDir), Is.EqualTo(new[] {"old.dtp"}));
    }

    [Test]
    public void OldStyleAttachesToARunningDotNetProcessAndRefusesOthers()
    {
      // The test process itself is a running .NET process to attach to. A plain sleep is a native
      // process the profiler must refuse.
      var self = Process.GetCurrentProcess().Id.ToString();
      var native = Process.Start("sleep", "120");

      // /timeout=1 ends the attached session, so Main returns while this process keeps running.
      Assert.That(Run(out var attached, Path.Combine(myDir, "att.dtp"), "/pid=" + self, "/timeout=1", "/no-updates"), Is.EqualTo(0));
      Assert.That(Run(out var refused, Path.Combine(myDir, "none.dtp"), "/pid=" + native.Id, "/no-updates"), Is.EqualTo(1024));
      // Otherwise the sleep would go on for 120 seconds after the test.
      if (!native.HasExited)
        native.Kill();

      Assert.That(Snapshots(myDir), Is.EqualTo(new[] {"att.dtp"}), attached);
      // The refusal lists the .NET processes it can see as "PID - ..." lines, so the test's own id
      // followed by " - " must appear.
      Assert.That(refused, Does.Contain($"Unable to find the process with the PID {native.Id}").And.Contain(self + " - "));
    }

    [Test]
    public void OldStyleReadsTheConfigurationFromXmlAndNamesWhatItCannotRead()
    {
      var app = Script("app.sh", "exit 0");
      var config = Path.Combine(myDir, "config.xml");
      // Info and Argument each name their type in a type attribute and carry their properties as
      // attributes. Tracing with the Thread meter kind shows in the snapshot as "Tracing, Thread
      // time".
      File.WriteAllText(config, $"<root><Info type=\"PerformanceInfo\" MeasureType=\"Tracing\" MeterKind=\"Thread\"/><Argument type=\"StandaloneArgument\" FileName=\"{app}\"/></root>");
      var unknown = Path.Combine(myDir, "unknown.xml");
      File.WriteAllText(unknown, "<root><Info type=\"MemoryInfo\"/></root>");

      // In old style, an XML file as the first argument is the configuration and the snapshot path
      // follows it.
      Assert.That(Run(out var output, config, Path.Combine(myDir, "xml.dtp"), "/no-updates"), Is.EqualTo(0));
      // MemoryInfo is refused by name with 1024.
      Assert.That(Run(out var refused, unknown, Path.Combine(myDir, "other.dtp"), "/no-updates"), Is.EqualTo(1024));

      Assert.That(File.ReadAllText(Path.Combine(myDir, "xml.dtp")), Does.Contain("Measurement: Tracing, Thread time"), output);
      Assert.That(refused, Does.Contain("MemoryInfo is not supported"));
    }
  }
}
