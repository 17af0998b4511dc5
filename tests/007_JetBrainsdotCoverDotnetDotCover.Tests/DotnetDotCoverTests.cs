/*
 * Runs the coverage tool as "dotnet dotcover" through a shell launcher in a temporary folder that
 * is put first on the path, then reads back what it writes: XML, JSON and HTML reports, the list
 * of processes with each one's acceptance, the list of events, and a snapshot under TeamCity.
 * Tests of the test command first build a sample NUnit assembly whose test starts a build process,
 * so process filtering can be checked. The last two tests call RunSettingsConfigurator directly,
 * with a LifetimeDefinition that owns the cloned run settings and deletes them when terminated.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JetBrains.dotCover.DotnetDotCover.CommandHandlers.Test;
using Microsoft.CSharp;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace JetBrains.dotCover.DotnetDotCover.Tests
{
  [TestFixture]
  public class DotnetDotCoverTests
  {
    /// <summary>
    /// Working folder, first path entry and home of the launcher, the sample assembly, the settings
    /// and every output of a test.
    /// </summary>
    private string myDir;

    [SetUp]
    public void MakeFolder()
    {
      // The program as dotnet starts it for "dotnet dotcover": a dotnet-dotcover command on the path that runs
      // the exe with mono.
      myDir = Path.Combine(Path.GetTempPath(), "dotnet-dotcover-" + Path.GetRandomFileName());
      Directory.CreateDirectory(myDir);
      var exe = typeof(RunSettingsConfigurator).Assembly.Location;
      var launcher = Path.Combine(myDir, "dotnet-dotcover");
      // exec replaces the shell with mono, so the exit code the tests read is the program's own,
      // and "$@" hands every argument over unsplit.
      File.WriteAllText(launcher, $"#!/bin/sh\nexec mono \"{exe}\" \"$@\"\n");
      // Without the execute bit the launcher cannot be run by name.
      Run("chmod", "+x " + launcher, out _);
    }

    [TearDown]
    public void DeleteFolder() => Directory.Delete(myDir, true);

    private string Run(string file, string arguments, out int exitCode)
    {
      var info = new ProcessStartInfo(file, arguments) {UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = myDir};
      // Prepending the folder makes its launcher the first dotnet-dotcover found, ahead of any
      // installed elsewhere; the colon separator is the Unix path form.
      info.EnvironmentVariables["PATH"] = myDir + ":" + Environment.GetEnvironmentVariable("PATH");
      using (var process = Process.Start(info))
      {
        // Standard error is read in the background so a full pipe on one stream cannot stall the
        // child while the other is read.
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd() + error.Result;
        process.WaitForExit();
        exitCode = process.ExitCode;
        return output;
      }
    }

    private string DotnetDotCover(string arguments, out int exitCode) => Run("dotnet", "dotcover " + arguments, out exitCode);

    [Test]
    public void HelpShowsTheHelpText()
    {
      var output = DotnetDotCover("help", out var exitCode);

      Assert.That(exitCode, Is.EqualTo(0), output);
      Assert.That(output, Does.Contain("Usage: dotnet dotcover <command>").And.Contain("--dcOutput=<file>"));
    }

    /// <summary>
    /// A test assembly whose test starts a build process as the SDK starts them, with the host's full path, and
    /// the user's run settings: what the clone must keep, and the parallelization that it turns off.
    /// </summary>
    private void MakeSampleTests()
    {
      // For a current version V, dotnet --list-sdks prints a line such as "V [/opt/dotnet/sdk]";
      // the line is matched by "V " with its space, so V cannot match a longer version that starts
      // with it, and the text after '[' with ']' and any '\r' trimmed gives the SDK folder.
      var sdks = Run("dotnet", "--list-sdks", out _).Split('\n');
      var version = Run("dotnet", "--version", out _).Trim();
      var sdk = sdks.First(line => line.StartsWith(version + " "));
      var sdkDirectory = sdk.Substring(sdk.IndexOf('[') + 1).TrimEnd(']', '\r');
      // MSBuild.dll sits in the SDK folder's V subfolder, and the host is the dotnet file beside
      // the SDK folder, for example /opt/dotnet/dotnet.
      var msBuild = Path.Combine(sdkDirectory, version, "MSBuild.dll");
      var host = Path.Combine(Path.GetDirectoryName(sdkDirectory), "dotnet");
      var testDirectory = TestContext.CurrentContext.TestDirectory;
      // NUnit and the test adapters are copied beside the sample assembly, so the compile can
      // reference nunit.framework.dll there and the test run can find the adapter.
      foreach (var file in Directory.GetFiles(testDirectory, "nunit*.dll").Concat(Directory.GetFiles(testDirectory, "*TestAdapter.dll")).Concat(Directory.GetFiles(testDirectory, "testcentric*.dll")))
        File.Copy(file, Path.Combine(myDir, Path.GetFileName(file)));
      // The sample test starts the host with exec and the full MSBuild path, waits for it and
      // asserts exit code 0; the tests below expect that child to be rejected by the default
      // filters.
      var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
        new CompilerParameters(new[] {Path.Combine(myDir, "nunit.framework.dll"), "System.dll"}, Path.Combine(myDir, "Sample.Tests.dll")),
        "public class SampleTests { [NUnit.Framework.Test] public void BuildsSomething() { " +
        $"var build = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(\"{host}\", \"exec {msBuild} -version\") {{UseShellExecute = false}}); " +
        "build.WaitForExit(); NUnit.Framework.Assert.That(build.ExitCode, NUnit.Framework.Is.EqualTo(0)); } }");
      // A failed compile stops here, before any run under coverage.
      Assert.That(compiled.Errors.HasErrors, Is.False);
      // The user's settings pin .NET Framework 4.8 and leave parallelization on; the clone must
      // keep the first and turn the second off.
      File.WriteAllText(Path.Combine(myDir, "user.runsettings"),
        "<RunSettings><RunConfiguration><TargetFrameworkVersion>.NETFramework,Version=v4.8</TargetFrameworkVersion>" +
        "<DisableParallelization>False</DisableParallelization></RunConfiguration></RunSettings>");
    }

    [Test]
    public void TestRunsUnderCoverageWithTheRunSettingsCloned()
    {
      MakeSampleTests();

      // Passes the user's settings and asks for an XML report under cov, a folder that does not
      // exist beforehand.
      var output = DotnetDotCover("test Sample.Tests.dll --settings user.runsettings --dcOutput=cov/result.xml --dcReportType=xml", out var exitCode);

      Assert.That(exitCode, Is.EqualTo(0), output);
      Assert.That(output, Does.Contain("In-process data collector stand-in: measuring started"), "the listener answered ok to start");
      Assert.That(output, Does.Contain("Passed!").And.Contain("(net48)"), "the run settings kept the user's framework");
      var result = XDocument.Load(Path.Combine(myDir, "cov", "result.xml")).Root;
      Assert.That(result.Name.LocalName, Is.EqualTo("CoverageCoreStandIn"));
      Assert.That(result.Attribute("ReportType").Value, Is.EqualTo("Xml"));
      // The target's arguments point to the clone through --settings:, and the user's file name no
      // longer appears in them.
      Assert.That(result.Element("Target").Attribute("Arguments").Value, Does.StartWith("test Sample.Tests.dll --settings:").And.Not.Contain("user.runsettings"));
      Assert.That(result.Elements("CoreOption").Select(o => o.Attribute("Name").Value + "=" + o.Attribute("Value").Value), Is.EqualTo(new[] {"FinishProfilingAutomaticallyTimeout=1"}));
      var processes = result.Elements("Process").Select(p => p.Attribute("Acceptance").Value + " " + p.Attribute("CommandLine").Value).ToList();
      // The first process recorded is the dotnet test command itself, accepted; the test host is
      // measured and the build child is rejected.
      Assert.That(processes[0], Does.StartWith("Accept ").And.Contain("dotnet test Sample.Tests.dll"), output);
      Assert.That(processes, Has.Some.Match("^Measure .*testhost"));
      Assert.That(processes, Has.Some.Match("^Reject .*dotnet exec .*MSBuild.dll -version"));
      // For a test run the events are measure, then stop and save the snapshot, then the exit with
      // 0.
      Assert.That(result.Elements("Event").Select(e => e.Value), Is.EqualTo(new[] {"measure", "stop, save snapshot", "exit 0"}));
    }

    [Test]
    public void ABareSettingsKeyGetsTheClonedRunSettings()
    {
      MakeSampleTests();

      // --settings comes last with no value, and it must still be given the cloned file.
      var output = DotnetDotCover("test Sample.Tests.dll --dcOutput=result.xml --dcReportType=Xml --settings", out _);

      Assert.That(output, Does.Contain("In-process data collector stand-in: measuring started"));
      var target = XDocument.Load(Path.Combine(myDir, "result.xml")).Root.Element("Target");
      Assert.That(target.Attribute("Arguments").Value, Does.StartWith("test Sample.Tests.dll --settings:"));
    }

    [Test]
    public void WithDotnetFiltersDisabledEveryProcessIsMeasured()
    {
      MakeSampleTests();

      var output = DotnetDotCover("test Sample.Tests.dll --settings user.runsettings --dcOutput=result.xml --dcReportType=Xml --dcDisableDotnetFilters", out var exitCode);

      Assert.That(exitCode, Is.EqualTo(0), output);
      var acceptances = XDocument.Load(Path.Combine(myDir, "result.xml")).Root.Elements("Process").Select(p => p.Attribute("Acceptance").Value).ToList();
      // With the filters off, the dotnet test process, the test host and the build child are all
      // measured, so at least three entries are expected, each of them Measure.
      Assert.That(acceptances, Has.Count.GreaterThanOrEqualTo(3).And.All.EqualTo("Measure"));
    }

    [Test]
    public void OtherCommandRunsUnderCoverageIntoTheDefaultOutput()
    {
      // A command other than test, given no --dcOutput, writes dotCover.Output.json into the
      // working folder, in the format that --dcReportType names.
      var output = DotnetDotCover("msbuild -version --dcReportType=Json", out var exitCode);

      Assert.That(exitCode, Is.EqualTo(0), output);
      var result = JObject.Parse(File.ReadAllText(Path.Combine(myDir, "dotCover.Output.json")));
      Assert.That((string) result["Target"]["Arguments"], Is.EqualTo("msbuild -version"));
      // Only the target itself is recorded, as its executable followed by its arguments.
      Assert.That(result["Processes"].Select(p => (string) p["Acceptance"] + " " + (string) p["CommandLine"]), Is.EqualTo(new[] {"Measure " + result["Target"]["Executable"] + " msbuild -version"}));
      // Unlike a test run, this run has no stop-and-save event between measure and exit.
      Assert.That(result["Events"].Select(e => (string) e), Is.EqualTo(new[] {"measure", "exit 0"}));
    }
    [Test]
    public void ExitCodeIsTheTargetsUnlessTurnedOff()
    {
      // msbuild fails on an unknown switch with exit code 1, which is passed on by default, while
      // --dcReturnTargetExitCode=false makes the run end with 0.
      DotnetDotCover("msbuild -no-such-switch", out var exitCode);
      DotnetDotCover("msbuild -no-such-switch --dcReturnTargetExitCode=false", out var ownExitCode);

      Assert.That(exitCode, Is.EqualTo(1));
      Assert.That(ownExitCode, Is.EqualTo(0));
    }

    [Test]
    public void OptionsComeFromTheXmlFileOverTheCommandLine()
    {
      // The XML options name an HTML report file that wins over --dcOutput on the command line,
      // and the unused command-line value is reported in the output.
      File.WriteAllText(Path.Combine(myDir, "options.xml"), "<Options><Output>from-xml.html</Output><ReportType>Html</ReportType></Options>");

      var output = DotnetDotCover("msbuild -version --dcXml=options.xml --dcOutput=from-command-line.html", out var exitCode);

      Assert.That(exitCode, Is.EqualTo(0), output);
      Assert.That(File.ReadAllText(Path.Combine(myDir, "from-xml.html")), Does.StartWith("<html>").And.Contain("msbuild -version"));
      Assert.That(File.Exists(Path.Combine(myDir, "from-command-line.html")), Is.False);
      Assert.That(output, Does.Contain("Parameter 'Output' is not used"));
    }

    [Test]
    public void UnderTeamCityTheSnapshotGoesToATempFileThatIsImportedAtTheEnd()
    {
      // env sets TEAMCITY_VERSION for the child only, and --dcTempDir names the folder that
      // receives the snapshot.
      var output = Run("env", "TEAMCITY_VERSION=1 dotnet dotcover msbuild -version --dcTempDir=temp", out var exitCode);

      Assert.That(exitCode, Is.EqualTo(0), output);
      // Exactly one file must be in that folder: a .dcvr snapshot that holds the command line.
      var snapshot = Directory.GetFiles(Path.Combine(myDir, "temp")).Single();
      Assert.That(snapshot, Does.EndWith(".dcvr"));
      Assert.That(File.ReadAllText(snapshot), Does.Contain("msbuild -version"));
      var detected = output.IndexOf("TeamCity detected. Snapshot will be saved to: " + snapshot, StringComparison.Ordinal);
      var imported = output.IndexOf($"##teamcity[importData type='dotNetCoverage' tool='dotcover' path='{snapshot}']", StringComparison.Ordinal);
      Assert.That(detected, Is.GreaterThanOrEqualTo(0), output);
      // The import message must come after the coverage output line, that is, once the run has
      // ended.
      Assert.That(imported, Is.GreaterThan(output.IndexOf("Coverage output", StringComparison.Ordinal)), "imported once the runner ends");
    }

    [Test]
    public void RunSettingsCloneKeepsTheUsersSettingsAndAddsTheCollector()
    {
      var settings = Path.Combine(myDir, "user.runsettings");
      File.WriteAllText(settings, "<RunSettings><RunConfiguration><DisableParallelization>False</DisableParallelization><MaxCpuCount>4</MaxCpuCount></RunConfiguration>" +
        "<InProcDataCollectionRunSettings><InProcDataCollectors><InProcDataCollector friendlyName=\"Other\" /></InProcDataCollectors></InProcDataCollectionRunSettings></RunSettings>");
      // The clone's life is tied to this definition, and terminating it at the end must delete the
      // clone.
      var definition = new LifetimeDefinition();

      // Builds a clone of the user's file carrying the given collector type, code base and
      // configuration values.
      var clone = RunSettingsConfigurator.CloneRunsettingsAndConfigure(settings, definition.Lifetime, "Collector, Assembly", "/collector.dll",
        new System.Collections.Generic.Dictionary<string, string> {{"Hostname", "127.0.0.1"}, {"Port", "1234"}});

      var root = XDocument.Load(clone).Root;
      // Parallelization is switched off in the clone, while MaxCpuCount is copied unchanged.
      Assert.That(root.Element("RunConfiguration").Element("DisableParallelization").Value, Is.EqualTo("True"));
      Assert.That(root.Element("RunConfiguration").Element("MaxCpuCount").Value, Is.EqualTo("4"));
      var collectors = root.Element("InProcDataCollectionRunSettings").Element("InProcDataCollectors").Elements("InProcDataCollector").ToList();
      // The collector already listed stays first, and JetBrainsProfiler is appended after it.
      Assert.That(collectors.Select(c => c.Attribute("friendlyName").Value), Is.EqualTo(new[] {"Other", "JetBrainsProfiler"}));
      Assert.That(collectors[1].Attribute("assemblyQualifiedName").Value, Is.EqualTo("Collector, Assembly"));
      Assert.That(collectors[1].Attribute("codebase").Value, Is.EqualTo("/collector.dll"));
      // Each configuration pair becomes a child of Configuration named by its key.
      Assert.That(collectors[1].Element("Configuration").Elements().Select(e => e.Name + "=" + e.Value), Is.EqualTo(new[] {"Hostname=127.0.0.1", "Port=1234"}));
      Assert.That(File.ReadAllText(settings), Does.Contain("<DisableParallelization>False"), "the user's file is left as it was");

      definition.Terminate();
      Assert.That(File.Exists(clone), Is.False);
    }

    [Test]
    public void RunSettingsWithAnotherRootAreRefused()
    {
      var settings = Path.Combine(myDir, "other.runsettings");
      File.WriteAllText(settings, "<Settings />");
      var definition = new LifetimeDefinition();

      // A root other than RunSettings throws, and the expected text must match the thrown message
      // exactly as written.
      Assert.That(() => RunSettingsConfigurator.CloneRunsettingsAndConfigure(settings, definition.Lifetime, "a", "b", new System.Collections.Generic.Dictionary<string, string>()),
        Throws.Exception.With.Message.Contains("Expected 'RunSettings'as root runsettings node, but got Settings"));
      // Terminated after the throw as well, ending the lifetime the call was given.
      definition.Terminate();
    }
  }
}
