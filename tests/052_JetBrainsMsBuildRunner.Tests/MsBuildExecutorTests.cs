/*
 * Starts real MSBuild processes through MsBuildExecutorFactory and checks the results the executor
 * sends back. SetUp gives each test a fresh temporary folder and lifetime. Acquire writes an
 * executable shell wrapper into that folder and hands it to the factory as the MSBuild to run; a
 * test then executes requests and finally releases the executor to the factory. BuildProcesses and
 * WaitFor watch the started processes from outside by polling the Linux /proc tree. TearDown
 * terminates the lifetime before it deletes the folder that holds the wrapper and the projects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;
using JetBrains.MsBuildRunner.Starter;
using NUnit.Framework;

namespace JetBrains.MsBuildRunner.Tests
{
  [TestFixture]
  public class MsBuildExecutorTests
  {
    private string myDir;
    private LifetimeDefinition myLifetime;
    /// <summary>
    /// The factory is bound to this lifetime, and every acquiring context gets the same one, so
    /// terminating it in TearDown covers everything a test acquired.
    /// </summary>
    private MsBuildExecutorFactory myFactory;

    [SetUp]
    public void SetUp()
    {
      myDir = Path.Combine(Path.GetTempPath(), "msbuild-runner-" + Path.GetRandomFileName());
      Directory.CreateDirectory(myDir);
      myLifetime = new LifetimeDefinition();
      myFactory = new MsBuildExecutorFactory(myLifetime.Lifetime);
    }

    [TearDown]
    public void TearDown()
    {
      myLifetime.Terminate();
      Directory.Delete(myDir, true);
    }

    private string Write(string relativePath, string text)
    {
      var path = Path.Combine(myDir, relativePath);
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.WriteAllText(path, text);
      return path;
    }

    private static void Run(string file, string args)
    {
      using (var process = Process.Start(new ProcessStartInfo(file, args) {UseShellExecute = false, RedirectStandardOutput = true}))
      {
        // Standard output is read to the end before WaitForExit, because waiting first could block
        // if the child fills the redirected pipe. The collected output becomes the failure message
        // when the exit code is not 0.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.That(process.ExitCode, Is.EqualTo(0), output);
      }
    }

    // The command lines of the build processes that this test process started.
    private static List<string> BuildProcesses()
    {
      var result = new List<string>();
      // Each all-digit entry of /proc is a process id.
      foreach (var dir in Directory.GetDirectories("/proc").Where(d => Path.GetFileName(d).All(char.IsDigit)))
      {
        // A process can exit between the listing and the reads, which removes its files; catching
        // IOException skips such entries.
        try
        {
          var stat = File.ReadAllText(dir + "/stat");
          // A stat line reads 'pid (comm) state ppid ...', and cutting after the last ')' and its
          // space copes with command names that contain parentheses. For "1234 (dotnet) S 1000
          // ..." fields[0] is "S" and fields[1] is "1000".
          var fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
          // cmdline separates arguments with NUL characters; turning them into spaces gives one
          // searchable string.
          var commandLine = File.ReadAllText(dir + "/cmdline").Replace('\0', ' ');
          // Keeps only direct children of this test process that are not zombies (state Z) and
          // whose command line mentions msbuild, which the wrapper's 'dotnet msbuild' satisfies.
          if (fields[0] != "Z" && int.Parse(fields[1]) == Process.GetCurrentProcess().Id && commandLine.Contains("msbuild"))
            result.Add(commandLine);
        }
        catch (IOException)
        {
        }
      }
      return result;
    }

    private static void WaitFor(Func<bool> condition)
    {
      // Polls every 100 ms and fails the test once a minute passes without the condition turning
      // true.
      var stopwatch = Stopwatch.StartNew();
      while (!condition())
      {
        Assert.That(stopwatch.Elapsed, Is.LessThan(TimeSpan.FromMinutes(1)));
        System.Threading.Thread.Sleep(100);
      }
    }

    // The executor's MSBuild setting names a launcher of the SDK's own MSBuild.
    private IMsBuildExecutor Acquire(MsBuilderRunnerType runnerType, bool useOldBuildStorage, int processes, params string[] projects)
    {
      // The wrapper passes all of its arguments unchanged to 'dotnet msbuild'; it is rewritten on
      // every Acquire.
      var msBuild = Write("msbuild", "#!/bin/sh\nexec dotnet msbuild \"$@\"\n");
      // The wrapper must be executable to be started as a program, and Run fails the test if chmod
      // exits with anything but 0.
      Run("chmod", "+x " + msBuild);
      // The build timeout is two minutes, and each project path gets a fresh random Guid and no
      // global properties. Logging is on, which the init-request test needs to find its log lines,
      // and the process's console messages go to the test output.
      var context = new MsBuildExecutorAcquiringContext(myLifetime.Lifetime, runnerType, TimeSpan.FromMinutes(2), processes, msBuild, "Current",
        "Debug", "AnyCPU", ".sln", "Test", "Test.sln", Path.Combine(myDir, "Test.sln"), myDir,
        projects.Select(p => new ProjectWithGlobalProperties(p, Guid.NewGuid(), new Dictionary<string, string>())),
        enableLogging: true, useOldBuildStorage: useOldBuildStorage, consoleMessageCallback: Console.WriteLine);
      return myFactory.Acquire(context);
    }

    [Test]
    public void ProjectModelRequestGivesReferencesAndCompileItemsPerProject()
    {
      // NUnit's own assembly serves as a reference file that is sure to exist, so
      // ResolveAssemblyReferences can resolve it through the HintPath.
      var library = typeof(Assert).Assembly.Location;
      var b = Write("B/B.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><TargetFramework>net10.0</TargetFramework></PropertyGroup></Project>");
      Write("B/Two.cs", "class Two {}");
      var a = Write("A/A.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><TargetFramework>net10.0</TargetFramework></PropertyGroup><ItemGroup>" +
                                  "<ProjectReference Include=\"../B/B.csproj\"><Project>{6D7F33A6-7A4C-4E86-9E9B-2B4D4B25C0DE}</Project></ProjectReference>" +
                                  $"<Reference Include=\"nunit.framework\"><HintPath>{library}</HintPath></Reference></ItemGroup></Project>");
      Write("A/One.cs", "class One {}");
      // Restoring A also restores B through its project reference, before the executor evaluates
      // either project.
      Run("dotnet", $"restore \"{a}\"");

      var executor = Acquire(MsBuilderRunnerType.ProjectModel, true, 1, a, b);
      var result = (IProjectModelBuildResult) executor.Execute(new ProjectModelBuildRequest
      {
        ProjectPaths = {a, b},
        TargetsToBuild = {"ResolveAssemblyReferences", "ResolveProjectReferences"},
        BuildRequestContext = new BuildRequestContext {ItemTypes = {new BuildActionWithAlias {Alias = "Compile"}}, AssemblyTargets = {"ResolveAssemblyReferences"}}
      });
      // ErrorMessage becomes the assertion text, so a failed build shows its reason.
      Assert.That(result.Suceeded, Is.True, result.ErrorMessage);
      var forA = result.ProjectBuildResults.Single(x => x.ProjectFileName == a);
      var targetData = ((TargetOutputProcessingResult) forA.TargetBuildResult.TargetOutputProcessingResults).MsBuildDataTransmittingData;
      var instanceData = ((ProjectInstanceProcessingResult) forA.ProjectInstanceResult.ProjectInstanceProcessingResult).MsBuildDataTransmittingData;
      Assert.That(targetData.ReferencedAssemblies.Keys.Select(x => x.FileSystemPath), Has.Member(library));
      // A's only referenced project is B, reported by its full path.
      Assert.That(targetData.ReferencedProjects.Keys.Select(x => x.FileSystemPath), Is.EqualTo(new[] {b}));
      Assert.That(instanceData.CompileItems, Has.Member(Path.Combine(myDir, "A/One.cs")));
      myFactory.Release(executor);
    }
  
    [Test]
    public void AcquireWritesTheControllerProjectAndTheBuildProcessTakesTheInitRequest()
    {
      var project = Write("C/C.proj", "<Project><Target Name=\"Build\" /></Project>");

      var executor = Acquire(MsBuilderRunnerType.SolutionBuilder, false, 1, project);

      // Single fails the test if acquiring started no build process or more than one; no request
      // has been executed at this point.
      var commandLine = BuildProcesses().Single();
      // The controller project is the command-line argument that ends in .csproj, and its text
      // must register the controller task.
      var controllerProject = commandLine.Split(' ').Single(x => x.EndsWith(".csproj"));
      Assert.That(File.ReadAllText(controllerProject), Does.Contain("TaskName='JetBrains.MsBuildRunner.Runner.Common.ControllerTask'"));
      var logs = Path.Combine(Path.GetTempPath(), "JetLogs/SolutionBuilder");
      // The log folder lies under the system temp path rather than the test folder, so files from
      // earlier runs may be there too. The test therefore waits until any log shows the init
      // request with exactly one project, and that project's path on the line after the count.
      WaitFor(() => Directory.Exists(logs) && Directory.GetFiles(logs, "*.log").Select(File.ReadAllText)
                      .Any(x => x.Contains("Proceed InitRequest") && x.Contains("received projects count 1\n" + project)));
      myFactory.Release(executor);
    }

    [Test]
    public void SolutionBuilderRequestGivesErrorsWarningsAndCopies()
    {
      // The target copies, then warns, then errors. The build fails, but the copy has already
      // happened and all three events are reported.
      var project = Write("C/C.proj", "<Project><Target Name=\"Build\"><Copy SourceFiles=\"data.txt\" DestinationFolder=\"out\" />" +
                                      "<Warning Text=\"Mind the data\" Code=\"W1\" File=\"data.txt\" /><Error Text=\"Data is wrong\" Code=\"E1\" File=\"data.txt\" /></Target></Project>");
      Write("C/data.txt", "data");
      var executor = Acquire(MsBuilderRunnerType.SolutionBuilder, false, 2, project);

      var result = (ISolutionBuilderBuildResult) executor.Execute(new SolutionBuilderBuildRequest {ProjectPath = project, TargetToBuild = "Build"});

      Assert.That(result.Suceeded, Is.False);
      var events = (BuilderEventProcessingResult) result.ProjectBuildResult.BuildEventsResult.BuildEventProcessingResult;
      var bugs = events.BugInfoTransmittingDatas.Datas;
      Assert.That(bugs.Single(x => x.BugType == BugTypeTransmittingData.Error).Code, Is.EqualTo("E1"));
      Assert.That(bugs.Single(x => x.BugType == BugTypeTransmittingData.Warning).Message, Is.EqualTo("Mind the data"));
      var copy = events.CopyTaskResults.Results.Single();
      Assert.That(copy.TargetName, Is.EqualTo("Build"));
      Assert.That(copy.CopyTasksResult.SourceFiles, Is.EqualTo(Path.Combine(myDir, "C/data.txt")));
      // DestinationFolder holds the full path of the copied file, not the path of the folder.
      Assert.That(copy.CopyTasksResult.DestinationFolder, Is.EqualTo(Path.Combine(myDir, "C/out/data.txt")));

      // A stop request sent to the process ends it; a request after that is answered by the executor itself.
      executor.ExecuteAsync(new StopRequest(), r => { });
      // The process counts as gone only when no live msbuild child of this test process remains.
      WaitFor(() => BuildProcesses().Count == 0);
      var request = new SolutionBuilderBuildRequest {ProjectPath = project, TargetToBuild = "Build"};
      var afterExit = executor.Execute(request);
      // With its process ended, the executor answers by itself with a failed SimpleBuildResult
      // that carries the request's Id.
      Assert.That(afterExit, Is.TypeOf<SimpleBuildResult>());
      Assert.That(afterExit.Suceeded, Is.False);
      Assert.That(afterExit.Id, Is.EqualTo(request.Id));
      myFactory.Release(executor);
    }

    [Test]
    public void ReleaseFailsThePendingRequestAndEndsTheProcess()
    {
      // Running 'sleep 60' keeps the build busy long enough for Release to find a request still
      // pending.
      var project = Write("C/C.proj", "<Project><Target Name=\"Build\"><Exec Command=\"sleep 60\" /></Target></Project>");
      var executor = Acquire(MsBuilderRunnerType.SolutionBuilder, false, 2, project);
      IBuildResult pending = null;
      executor.ExecuteAsync(new SolutionBuilderBuildRequest {ProjectPath = project, TargetToBuild = "Build"}, r => pending = r);

      myFactory.Release(executor);

      // pending is read as soon as Release returns, so Release must already have called the
      // callback with the "build stopped" failure; otherwise this line fails on null.
      Assert.That(pending.ErrorMessage, Is.EqualTo("build stopped"));
      // The process itself must then exit within WaitFor's minute.
      WaitFor(() => BuildProcesses().Count == 0);
    }
  }
}
