/*
 * Runs the task entry point program through IdePeer and checks its behavior session by session:
 * argument checking, logging levels and additional loggers, loading and editing a project,
 * building with results and live events, evaluating properties per configuration, and reporting
 * broken input. Each test makes a temporary folder, most of them holding the sample project, opens
 * a peer with a log inside it, assigns a session to the model's Session property and waits on
 * calls up to IdePeer.Timeout. All folders are deleted once, after the fixture's tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Platform.MsBuildModel;
using NUnit.Framework;

namespace JetBrains.Platform.MsBuild.TaskEntryPoint.Tests
{
  [TestFixture]
  public class TaskEntryPointProgramTests
  {
    [OneTimeTearDown]
    public void DeleteFolders() => IdePeer.DeleteFolders();

    /// <summary>
    /// The sample targets two frameworks, changes Greeting only for Release|AnyCPU, gives Content a
    /// Kind metadata and a default Flavor, and imports extra.props. Its targets return items, or
    /// copy, write a message, warn, and fail only when Fail is true; the tests check each of these.
    /// </summary>
    private const string ProjectText = @"<Project Sdk=""Microsoft.NET.Sdk"">
  <PropertyGroup>
    <TargetFrameworks>net48;net8.0</TargetFrameworks>
    <Greeting>hello</Greeting>
    <CopyRetryCount>2</CopyRetryCount>
  </PropertyGroup>
  <PropertyGroup Condition=""'$(Configuration)|$(Platform)' == 'Release|AnyCPU'"">
    <Greeting>release hello</Greeting>
  </PropertyGroup>
  <ItemGroup>
    <Content Include=""data.txt"" Kind=""sample"" />
  </ItemGroup>
  <ItemDefinitionGroup>
    <Content>
      <Flavor>plain</Flavor>
    </Content>
  </ItemDefinitionGroup>
  <Import Project=""extra.props"" />
  <Target Name=""GetData"" Returns=""@(Content)"" />
  <Target Name=""CopyData"">
    <Copy SourceFiles=""data.txt"" DestinationFolder=""out"" />
    <Message Importance=""high"" Text=""copied data"" />
    <Warning Text=""data may be stale"" Code=""DW1"" />
    <Error Condition=""'$(Fail)' == 'true'"" Text=""failed on purpose"" />
  </Target>
</Project>";

    /// <summary>
    /// Writes the project, the data.txt it copies and the extra.props it imports, which sets an
    /// Extra property.
    /// </summary>
    private static string MakeProject() => IdePeer.MakeFolder("p.csproj", ProjectText, "data.txt", "data", "extra.props", "<Project><PropertyGroup><Extra>yes</Extra></PropertyGroup></Project>");

    [Test]
    public void WrongArgumentCountPrintsUsageAndEndsWithOne()
    {
      // One argument instead of the port and log path makes the program print its usage and exit;
      // the port is never used.
      var process = IdePeer.StartProgram("12345");
      var output = process.StandardOutput.ReadToEnd();
      process.WaitForExit();

      Assert.That(process.ExitCode, Is.EqualTo(1));
      Assert.That(output, Does.Contain("Usage: MsBuild.TaskEntryPoint.exe port loggerPath"));
    }

    [Test]
    public void LoggingFollowsTheLevelAndTheAdditionalLoggersThatThePeerSets()
    {
      var folder = IdePeer.MakeFolder();
      var mainLog = Path.Combine(folder, "host.log");
      var additionalLog = Path.Combine(folder, "additional.log");
      // A missing file reads as empty, so polling can start before the program writes it.
      string Read(string path) => File.Exists(path) ? File.ReadAllText(path) : "";
      // Counts the lines logged when a ProjectModelSession is set.
      int Sessions(string path) => Read(path).Split('\n').Count(x => x.Contains("Session ProjectModelSession"));

      using (var peer = new IdePeer(mainLog))
      {
        // The INFO line about connecting shows the main log is at INFO before the level changes.
        IdePeer.WaitFor(() => Read(mainLog).Contains("|INFO| Controller      | Connected to port"), "no INFO line in the main log");

        // With the level OFF, the session set next logs nothing to the main log.
        peer.Model.LoggingLevel.Value = RdLoggingLevel.OFF;
        peer.Model.Session.Value = new ProjectModelSession(IdePeer.Toolset);
        // The additional logger has its own INFO level; 7 is its key in the map and is used to
        // remove it later.
        peer.Model.AdditionalLoggers[7] = new RdAdditionalLogger(additionalLog, RdLoggingLevel.INFO);
        // Only this second session, set after the logger was added, writes a session line, and
        // only to the additional log, whose text starts at the category column without the main
        // log's level part.
        peer.Model.Session.Value = new ProjectModelSession(IdePeer.Toolset);
        IdePeer.WaitFor(() => Sessions(additionalLog) == 1, "the additional logger got no session line");
        Assert.That(Read(additionalLog), Does.StartWith("Controller      | Session ProjectModelSession"));
        Assert.That(Sessions(mainLog), Is.Zero);

        peer.Model.AdditionalLoggers.Remove(7);
        peer.Model.LoggingLevel.Value = RdLoggingLevel.INFO;
        peer.Model.Session.Value = new ProjectModelSession(IdePeer.Toolset);
        // After the logger is removed and INFO restored, the session line reaches the main log,
        // and the additional log keeps its single line.
        IdePeer.WaitFor(() => Sessions(mainLog) == 1, "the main log got no session line after INFO");
        Assert.That(Sessions(additionalLog), Is.EqualTo(1));
      }
    }

    [Test]
    public void ProjectModelSessionLoadsEditsAndGivesBackTheProjectFile()
    {
      var folder = MakeProject();
      using (var peer = new IdePeer(Path.Combine(folder, "host.log")))
      {
        var session = new ProjectModelSession(IdePeer.Toolset);
        peer.Model.Session.Value = session;
        var project = new Project(Path.Combine(folder, "p.csproj"));
        session.Projects[new RdProjectId("p")] = project;

        // Loading requests the GetData target, so its returned items appear in TargetResults.
        var loaded = project.Load.Start(new RdProjectLoadContext(new List<RdInputProperty>(), new List<string> {"GetData"})).Wait(IdePeer.Timeout);

        Assert.That(loaded.FatalError, Is.Null);
        Assert.That(loaded.Description.Properties.Single(x => x.Name == "Greeting").EvaluatedValue, Is.EqualTo("hello"));
        // There is one evaluated project per target framework, net48 and net8.0, while Description
        // holds the outer evaluation, where Greeting is hello.
        Assert.That(loaded.Projects.Select(x => x.Properties.Single(p => p.Name == "TargetFramework").EvaluatedValue), Is.EquivalentTo(new[] {"net48", "net8.0"}));
        foreach (var framework in loaded.Projects)
        {
          var content = framework.Items.Single(x => x.Id.ItemType == "Content");
          // Content declared in the project file itself has an RdThisProjectItemId.
          Assert.That(content.Id, Is.TypeOf<RdThisProjectItemId>());
          Assert.That(content.Metadata.Single(x => x.Name == "Kind").EvaluatedValue, Is.EqualTo("sample"));
          Assert.That(framework.ItemDefinitions.Single(x => x.ItemType == "Content").Metadata.Single(x => x.Name == "Flavor").EvaluatedValue, Is.EqualTo("plain"));
          Assert.That(framework.Imports.Single(x => x.Id.Project == "extra.props").ProjectPath, Is.EqualTo(Path.Combine(folder, "extra.props")));
          Assert.That(framework.TargetResults.Single(x => x.Target == "GetData").TargetItems.Single().ItemSpec, Is.EqualTo("data.txt"));
        }

        // The edits run in order on the loaded project; the id returned for the added item feeds
        // UpdateItem, which renames notes.txt to notes.md.
        var added = project.AddItem.Start(new RdAddItemContext(new RdThisProjectItemId("notes.txt", "None"), new List<RdInputProperty> {new RdInputProperty("Visible", "false")})).Wait(IdePeer.Timeout);
        var updated = project.UpdateItem.Start(new RdUpdateItemContext(added, "None", "notes.md")).Wait(IdePeer.Timeout);
        project.RemoveItem.Start(new RdRemoveItemContext(new RdThisProjectItemId("data.txt", "Content"))).Wait(IdePeer.Timeout);
        project.AddImport.Start(new RdAddImportContext("more.props", null, "More", RdAddImportLocation.Bottom)).Wait(IdePeer.Timeout);
        project.RemoveImport.Start(new RdProjectImportId("extra.props")).Wait(IdePeer.Timeout);
        // Two saves of Greeting: empty configuration and platform write the unconditional group,
        // Release and AnyCPU the conditional one.
        project.SaveProperties.Start(new RdSavePropertiesContext(new List<RdSaveProperty>
        {
          new RdSaveProperty("Greeting", "bye", "", ""), new RdSaveProperty("Greeting", "release bye", "Release", "AnyCPU")
        })).Wait(IdePeer.Timeout);
        // The file's content reflects every edit above without a reload.
        var file = project.GetProjectFile.Start(new RdGetProjectFileContext(null)).Wait(IdePeer.Timeout).File;

        Assert.That(((RdThisProjectItemId) updated).UnevaluatedInclude, Is.EqualTo("notes.md"));
        Assert.That(file.Path, Is.EqualTo(Path.Combine(folder, "p.csproj")));
        var xml = XDocument.Parse(file.Content).Root;
        Assert.That(xml.Descendants("None").Single().Attribute("Include").Value, Is.EqualTo("notes.md"));
        Assert.That(xml.Descendants("None").Single().Element("Visible").Value, Is.EqualTo("false"));
        // The data.txt Content item is gone; only the item definition's Content, which has no
        // Include, remains.
        Assert.That(xml.Descendants("Content"), Has.None.Matches<XElement>(x => x.Attribute("Include") != null));
        Assert.That(xml.Elements("Import").Select(x => x.Attribute("Project").Value), Is.EqualTo(new[] {"more.props"}));
        // Bottom placement makes the labeled import the root's last element.
        Assert.That(xml.Elements().Last().Attribute("Label").Value, Is.EqualTo("More"));
        Assert.That(xml.Descendants("Greeting").Select(x => x.Value), Is.EqualTo(new[] {"bye", "release bye"}));
      }
    }

    [Test]
    public void BuildSessionBuildsWithResultsAndRealtimeEvents()
    {
      var folder = MakeProject();
      var projectFile = Path.Combine(folder, "p.csproj");
      using (var peer = new IdePeer(Path.Combine(folder, "host.log")))
      {
        // CopyData is the target each build runs; both realtime streams are subscribed before the
        // session is assigned, and their callbacks take locks because they may run on another
        // thread than the test.
        var session = new BuildSession(IdePeer.Toolset, new RdBuildSessionContext("CopyData", new List<RdInputProperty>(), new List<string>(), RdMessageImportance.High, false, 1, false, null, RdVerbosityLevel.Quiet));
        var realtimeEvents = new List<BuildEventForProject>();
        var realtimeOutput = new List<OutputEventForProject>();
        session.RealtimeEvents.Advise(Lifetime.Eternal, x => { lock (realtimeEvents) realtimeEvents.Add(x); });
        session.RealtimeOutputEvents.Advise(Lifetime.Eternal, x => { lock (realtimeOutput) realtimeOutput.Add(x); });
        peer.Model.Session.Value = session;

        // No input properties means Fail is unset, so the Error task's condition is false.
        var built = session.BeginBuild.Start(new RdBuildRequest(new RdProjectId("p"), projectFile, new List<RdInputProperty>())).Wait(IdePeer.Timeout);

        Assert.That(built.Succeeded, Is.True, built.ErrorMessage);
        // Only the DW1 warning is in Events; the high-importance message is looked for in the
        // realtime output instead.
        var warning = built.Events.Single();
        Assert.That(new object[] {warning.Type, warning.Message, warning.Code, warning.ProjectFile}, Is.EqualTo(new object[] {RdBuildEventType.Warning, "data may be stale", "DW1", projectFile}));
        var copy = built.CopyTaskResults.Single();
        Assert.That(new[] {copy.TargetName, copy.SourceFile, copy.DestinationFile}, Is.EqualTo(new[] {"CopyData", Path.Combine(folder, "data.txt"), Path.Combine(folder, "out", "data.txt")}));
        // Retries comes from the project's CopyRetryCount of 2.
        Assert.That(built.CopyTaskGlobalProperties.Retries, Is.EqualTo(2));
        IdePeer.WaitFor(() => { lock (realtimeEvents) return realtimeEvents.Any(x => x.BuildEvent.Message == "data may be stale" && x.Project.Id == "p"); }, "no realtime warning");
        IdePeer.WaitFor(() => { lock (realtimeOutput) return realtimeOutput.Any(x => x.OutputEvent.Message == "copied data"); }, "no realtime message");

        // Fail set to true makes the Error task run, so the build fails with its text.
        var failed = session.BeginBuild.Start(new RdBuildRequest(new RdProjectId("p"), projectFile, new List<RdInputProperty> {new RdInputProperty("Fail", "true")})).Wait(IdePeer.Timeout);

        Assert.That(failed.Succeeded, Is.False);
        Assert.That(failed.Events.Single(x => x.Type == RdBuildEventType.Error).Message, Is.EqualTo("failed on purpose"));
      }
    }

    [Test]
    public void EditProjectPropertiesSessionGivesPropertiesPerConfigurationAndTheImportedFilesAfterAMissingProjectIsLogged()
    {
      var folder = MakeProject();
      var log = Path.Combine(folder, "host.log");
      using (var peer = new IdePeer(log))
      {
        var missing = Path.Combine(folder, "missing.csproj");
        // A nonexistent project is set first; the test waits for an ERROR log line naming its path
        // before setting the real project.
        peer.Model.Session.Value = new RdEditProjectPropertiesSession(IdePeer.Toolset, missing, new List<RdInputProperty>());
        IdePeer.WaitFor(() => File.ReadAllText(log).Split('\n').Any(x => x.Contains("|ERROR|") && x.Contains(missing)), "the missing project is not logged as an error");

        var session = new RdEditProjectPropertiesSession(IdePeer.Toolset, Path.Combine(folder, "p.csproj"), new List<RdInputProperty>());
        var results = new List<RdEditProjectProperties>();
        session.EvaluatedResult.Advise(Lifetime.Eternal, x => { lock (results) results.Add(x); });
        peer.Model.Session.Value = session;

        // Results arrive asynchronously; Single below checks that exactly one has arrived.
        IdePeer.WaitFor(() => { lock (results) return results.Count > 0; }, "no evaluated result");

        var result = results.Single();
        // RelatedFiles holds the file names of the project and of its import.
        Assert.That(result.RelatedFiles, Is.EquivalentTo(new[] {"p.csproj", "extra.props"}));
        Assert.That(result.Properties.Single(x => x.Name == "Greeting").EvaluatedValue, Is.EqualTo("hello"));
        // Only the Release|AnyCPU condition names a configuration, so exactly one appears.
        var release = result.Configurations.Single();
        Assert.That(new[] {release.Configuration, release.Platform}, Is.EqualTo(new[] {"Release", "AnyCPU"}));
        Assert.That(release.Properties.Single(x => x.Name == "Greeting").EvaluatedValue, Is.EqualTo("release hello"));
      }
    }

    [Test]
    public void BrokenProjectsAndPathsComeBackAsErrors()
    {
      // The PropertyGroup is never closed, so the XML cannot be parsed.
      var folder = IdePeer.MakeFolder("broken.csproj", "<Project><PropertyGroup></Project>");
      using (var peer = new IdePeer(Path.Combine(folder, "host.log")))
      {
        var projectModel = new ProjectModelSession(IdePeer.Toolset);
        peer.Model.Session.Value = projectModel;
        var project = new Project(Path.Combine(folder, "broken.csproj"));
        projectModel.Projects[new RdProjectId("broken")] = project;

        var loaded = project.Load.Start(new RdProjectLoadContext(new List<RdInputProperty>(), new List<string>())).Wait(IdePeer.Timeout);

        Assert.That(loaded.Projects, Is.Empty);
        Assert.That(loaded.Description, Is.Null);
        // The fatal error text ends with the (line:column) position of the parse failure.
        Assert.That(loaded.FatalError.PresentableTest, Does.Match(@" at \(\d+:\d+\)$"));

        var build = new BuildSession(IdePeer.Toolset, new RdBuildSessionContext("Build", new List<RdInputProperty>(), new List<string>(), RdMessageImportance.None, false, 1, false, null, RdVerbosityLevel.Quiet));
        peer.Model.Session.Value = build;

        // An empty project path is rejected with a message that quotes it, and the build does not
        // succeed.
        var built = build.BeginBuild.Start(new RdBuildRequest(new RdProjectId("none"), "", new List<RdInputProperty>())).Wait(IdePeer.Timeout);

        Assert.That(built.Succeeded, Is.False);
        Assert.That(built.ErrorMessage, Is.EqualTo("Can't parse project file path ''"));
      }
    }
  }
}
