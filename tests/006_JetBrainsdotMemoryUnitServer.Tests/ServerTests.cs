/*
 * Runs the server's built assembly under mono as a child process, in a fresh temporary working
 * folder for each test, and checks its exit code, its combined output and the files it writes. The
 * tests cover help, the double-dash switch style with and without exit-code propagation, the slash
 * switch style, and a settings XML file given as the only argument.
 */
using System.Diagnostics;
using System.IO;
using JetBrains.dotMemoryUnit.Server.Runners;
using NUnit.Framework;

namespace JetBrains.dotMemoryUnit.Server.Tests
{
  /// <summary>The server's Main as a mono process: both runners read the process's own command line.</summary>
  [TestFixture]
  public class ServerTests
  {
    /// <summary>
    /// Working folder of every run, so relative paths the server is given, such as report.xml and
    /// settings.xml, resolve against it.
    /// </summary>
    private string myFolder;

    [SetUp]
    public void SetUp()
    {
      // A random name per test keeps runs apart, so a report left by one test cannot satisfy
      // another test's assertions.
      myFolder = Path.Combine(Path.GetTempPath(), "dmu-tests-" + Path.GetRandomFileName());
      Directory.CreateDirectory(myFolder);
    }

    /// <summary>
    /// Recursive, so files the server wrote are removed with the folder.
    /// </summary>
    [TearDown]
    public void TearDown() => Directory.Delete(myFolder, true);

    private int Run(out string output, params string[] arguments)
    {
      // Arguments are joined with single spaces and not quoted, so a value that must stay one
      // argument carries its own quotes, as "exit 3" does for sh -c.
      var info = new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" " + string.Join(" ", arguments))
        {UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = myFolder};
      using (var process = Process.Start(info))
      {
        // Standard error is drained in the background while standard output is read to the end, so
        // a full pipe on the unread stream cannot stall the child.
        var error = process.StandardError.ReadToEndAsync();
        output = process.StandardOutput.ReadToEnd() + error.Result;
        process.WaitForExit();
        return process.ExitCode;
      }
    }

    [Test]
    public void NewStyleWithoutArgumentsShowsHelp()
    {
      Assert.That(Run(out var output), Is.EqualTo(0));
      Assert.That(output, Does.Contain("--propagate-exit-code"));
    }

    [Test]
    public void NewStyleRunsTheTargetAndPropagatesItsExitCodeOnlyWhenAsked()
    {
      // With --propagate-exit-code the server returns the target's 3 and writes the named report,
      // while the same target without the switch leaves the server's own exit code at 0.
      Assert.That(Run(out var output, "--propagate-exit-code", "--output-file=report.xml", "/bin/sh", "--", "-c", "\"exit 3\""), Is.EqualTo(3), output);
      Assert.That(File.ReadAllText(Path.Combine(myFolder, "report.xml")), Does.Contain("<dotMemoryUnitOutput"));
      Assert.That(Run(out var unpropagated, "/bin/sh", "--", "-c", "\"exit 3\""), Is.EqualTo(0), unpropagated);
    }

    [Test]
    public void OldStyleRunsTheTargetOfTheSwitches()
    {
      // The slash switches name the target and ask for its exit code, here 5, and the output must
      // carry the deprecation notice.
      Assert.That(Run(out var output, "/TargetExecutable:/bin/sh", "/ReturnTargetExitCode", "/nu", "--", "-c", "\"exit 5\""), Is.EqualTo(5), output);
      Assert.That(output, Does.Contain("deprecated command-line style"));
    }

    [Test]
    public void OldStyleRefusesATargetThatDoesNotExist()
    {
      // A target path that does not exist makes the server end with exit code 2.
      Assert.That(Run(out var output, "/TargetExecutable:/no/such/runner"), Is.EqualTo(2), output);
    }

    [Test]
    public void OldStyleReadsTheSettingsFile()
    {
      // The single argument names an XML file that is read as settings; /bin/true exits 0, and the
      // output must say the settings came from an XML file.
      File.WriteAllText(Path.Combine(myFolder, "settings.xml"), "<Settings><TargetExecutable>/bin/true</TargetExecutable><ReturnTargetExitCode/></Settings>");
      Assert.That(Run(out var output, "settings.xml"), Is.EqualTo(0), output);
      Assert.That(output, Does.Contain("XML file"));
    }
  }
}
