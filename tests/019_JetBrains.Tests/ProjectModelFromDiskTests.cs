/*
 * Tests that the backend builds its project model from solution and project files written to disk
 * once the frontend enables disk synchronization. Each test writes a small solution, opens the
 * backend over a fresh pair of connected shells, and sets the frontend's sync settings, which
 * starts the load. It then waits on the backend's model or on signals the frontend subscribed to,
 * and checks items, notifications, unload state or reloads. A test subscribes to a signal before
 * changing the settings, so the event it waits for cannot fire before anyone listens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Notifications;
using JetBrains.Application.Components;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Settings;
using JetBrains.Threading;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  /// <summary>The backend's zones with the projects host's live tracking of the disk.</summary>
  [ZoneDefinition]
  public interface IBackendLiveTrackingTestZone : IBackendProjectModelTestZone, IRequire<IProjectsHostLiveTrackingZone>
  {
  }

  [TestFixture]
  public class ProjectModelFromDiskTests
  {
    /// <summary>
    /// One guid is created per run and shared by every test. Each test writes it into its solution
    /// and asserts that it comes back from the backend.
    /// </summary>
    private static readonly Guid ourAppGuid = Guid.NewGuid();

    /// <summary>
    /// The IDE lets the backend read the solution's projects from disk: the backend reads the project file (its files
    /// in their folders, their build actions; node modules left out by the projects host's filter), creates the project
    /// in its model and tells the IDE which projects it updated.
    /// </summary>
    [Test]
    public void TheIdeTurnsOnReadingFromDiskAndTheBackendLoadsTheProjects()
    {
      var solutionFile = BackendSolution.WriteFiles(
        ("App.sln", BackendSolution.SolutionText(("App", @"App\App.csproj", ourAppGuid))),
        ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><TargetFramework>net8.0</TargetFramework></PropertyGroup>" +
                           "<ItemGroup><None Include=\"readme.txt\" /></ItemGroup></Project>"),
        ("App/Program.cs", "class Program {}"),
        ("App/Util/Helper.cs", "class Helper {}"),
        ("App/obj/Generated.cs", "class Generated {}"),
        ("App/node_modules/lib/Module.cs", "class Module {}"),
        ("App/readme.txt", "read me"));
      // The usings dispose in reverse order, so the shells' lifetime ends before the test's
      // lifetime.
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var backend = BackendSolution.Open(lifetime.Lifetime, ends, solutionFile);
        var settings = ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime.Lifetime);
        var synchronizer = ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskFrontToBackInterop>(lifetime.Lifetime);
        var updated = new List<Guid>();
        synchronizer.ProjectsUpdatedFromDisk.Advise(lifetime.Lifetime, projects => updated.AddRange(projects.Select(project => project.ProjectGuid)));

        // The test asserts nothing about the model until after this assignment, which is the step
        // that starts reading from disk.
        settings.ProjectSynchronizationSettings.Value = new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
        // The condition is the state before the expected event, so it reads as the negation of
        // what is awaited. The same pattern appears in every wait below.
        JetDispatcher.Run(() => updated.Count == 0, ShellEnds.Timeout);

        Assert.That(updated, Is.EqualTo(new[] {ourAppGuid}));
        var project = backend.Solution.Projects.Single();
        Assert.That(project.Name, Is.EqualTo("App"));
        var root = project.Location.Directory.FullPath;
        // Keys are paths relative to the project folder with forward slashes. For example, with
        // root C:\s\App, the item C:\s\App\Util\Helper.cs skips root.Length + 1 characters and
        // becomes "Util/Helper.cs". ToDictionary would throw on two items with the same path.
        var items = Flatten(project).ToDictionary(item => item.Location.FullPath.Substring(root.Length + 1).Replace('\\', '/'));
        // The folder Util is listed as an item of its own because Flatten yields folders too. The
        // project file, obj/Generated.cs and everything under node_modules are absent from the
        // expected set.
        Assert.That(items.Keys, Is.EquivalentTo(new[] {"Program.cs", "Util", "Util/Helper.cs", "readme.txt"}));
        // Helper.cs is not named in the project file, yet it gets COMPILE, the SDK-style default
        // for .cs files. readme.txt gets NONE from its explicit None item.
        Assert.That(((IProjectFile) items["Util/Helper.cs"]).Properties.BuildAction, Is.EqualTo(BuildAction.COMPILE));
        Assert.That(((IProjectFile) items["readme.txt"]).Properties.BuildAction, Is.EqualTo(BuildAction.NONE));
      }
    }

    /// <summary>A project file that can't be read is an error of the project model's load, which the user is told of with
    /// the commands to read more and to stop reading this solution from the disk.</summary>
    [Test]
    public void AProjectThatFailsToLoadIsToldToTheUser()
    {
      // The project file is cut off after "<Project", so it cannot parse as XML.
      var solutionFile = BackendSolution.WriteFiles(("App.sln", BackendSolution.SolutionText(("App", @"App\App.csproj", ourAppGuid))),
        ("App/App.csproj", "<Project"));
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var backend = BackendSolution.Open(lifetime.Lifetime, ends, solutionFile);
        var notifications = backend.Components.GetComponent<UserNotifications>();

        ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime.Lifetime).ProjectSynchronizationSettings.Value =
          new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
        // The wait ends on the first notification of any kind, and Single then fails if more than
        // one arrived.
        JetDispatcher.Run(() => notifications.Notifications.Count == 0, ShellEnds.Timeout);

        var notification = notifications.Notifications.Single();
        // Severity, title and the number of commands are compared in one array, so a mismatch
        // shows all three values together.
        Assert.That(new object[] {notification.Severity, notification.Title, notification.Commands.Count},
          Is.EqualTo(new object[] {NotificationSeverity.ERROR, "Project load failed", 2}));
      }
    }

    /// <summary>The IDE unloads a project and loads it again: the backend marks it unloaded and tells the IDE before it
    /// goes, then no longer unloaded and tells the IDE it was reloaded.</summary>
    [Test]
    public void AProjectThatTheIdeUnloadsIsUnloadedUntilTheIdeLoadsItAgain()
    {
      var solutionFile = BackendSolution.WriteFiles(("App.sln", BackendSolution.SolutionText(("App", @"App\App.csproj", ourAppGuid))),
        ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"));
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var backend = BackendSolution.Open(lifetime.Lifetime, ends, solutionFile);
        ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime.Lifetime).ProjectSynchronizationSettings.Value =
          new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
        JetDispatcher.Run(() => backend.Solution.Projects.Count == 0, ShellEnds.Timeout);
        // Single fails unless exactly one handler is registered. The handler exposes the unloaded
        // guids that the frontend proxy does not show.
        var handler = backend.Components.GetComponents<UnloadedProjectsFrontToBackInterop>().Single();
        var unloaded = ends.Frontend.ActivateBindProxy<IUnloadedProjectsFrontToBackInterop>(lifetime.Lifetime);
        var told = new List<string>();
        unloaded.BeforeProjectUnloadedSignal.Advise(lifetime.Lifetime, guid => told.Add("unloaded " + guid));
        unloaded.AfterProjectReloadedSignal.Advise(lifetime.Lifetime, guid => told.Add("reloaded " + guid));
        var descriptor = backend.Solution.Projects.Single().ToProjectSearchDescriptor();

        // Unloading is asked for through the frontend proxy, so the request crosses the
        // connection. The wait below then lets the task finish.
        var unloading = unloaded.BeforeProjectsUnloadedAsync(new[] {descriptor});
        JetDispatcher.Run(() => !unloading.IsCompleted, ShellEnds.Timeout);
        // The task's result and the handler's state are checked together: true, and exactly the
        // app's guid marked unloaded.
        Assert.That(new object[] {unloading.Result, handler.UnloadedProjectGuids.ToList()}, Is.EqualTo(new object[] {true, new[] {ourAppGuid}}));

        var loading = unloaded.AfterProjectLoadedAsync(descriptor);
        JetDispatcher.Run(() => !loading.IsCompleted, ShellEnds.Timeout);
        // After the reload the handler holds no unloaded guids at all.
        Assert.That(handler.UnloadedProjectGuids, Is.Empty);
        // The expected order is part of the check: the unload signal comes before the reload
        // signal.
        Assert.That(told, Is.EqualTo(new[] {"unloaded " + ourAppGuid, "reloaded " + ourAppGuid}));
      }
    }

    /// <summary>The IDE sees the backend's list of the solution's projects: each project that loads is told to it and
    /// joins the list of their guids.</summary>
    [Test]
    public void EachProjectThatLoadsIsToldToTheIdeAndListed()
    {
      var solutionFile = BackendSolution.WriteFiles(("App.sln", BackendSolution.SolutionText(("App", @"App\App.csproj", ourAppGuid))),
        ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"));
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var backend = BackendSolution.Open(lifetime.Lifetime, ends, solutionFile);
        // The result is discarded, so this line only fails the test unless exactly one such
        // component exists.
        backend.Components.GetComponents<ProjectsFrontToBackInterop>().Single();
        var projects = ends.Frontend.ActivateBindProxy<IProjectsFrontToBackInterop>(lifetime.Lifetime);
        var added = new List<Guid>();
        projects.ProjectAdded.Advise(lifetime.Lifetime, project => added.Add(project.ProjectGuid));

        ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime.Lifetime).ProjectSynchronizationSettings.Value =
          new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
        JetDispatcher.Run(() => added.Count == 0, ShellEnds.Timeout);

        Assert.That(added, Is.EqualTo(new[] {ourAppGuid}));
        // ProjectGuids is the list the frontend sees, and it must match the single project added.
        Assert.That(projects.ProjectGuids, Is.EqualTo(new[] {ourAppGuid}));
      }
    }

    /// <summary>The live tracking of the disk: a project file that changes on disk after the load is read again, and the
    /// project in the backend's model gains the item that the file now names.</summary>
    [Test]
    public void AProjectFileChangedOnDiskIsReadAgain()
    {
      var solutionFile = BackendSolution.WriteFiles(("App.sln", BackendSolution.SolutionText(("App", @"App\App.csproj", ourAppGuid))),
        ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"), ("App/readme.txt", "read me"));
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        // This overload opens the backend in the zone declared above, which adds the projects
        // host's live tracking. The other tests use the default zones.
        var backend = BackendSolution.Open(typeof(IBackendLiveTrackingTestZone), lifetime.Lifetime, ends, solutionFile);
        ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime.Lifetime).ProjectSynchronizationSettings.Value =
          new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
        JetDispatcher.Run(() => backend.Solution.Projects.Count == 0, ShellEnds.Timeout);
        // readme.txt exists on disk but is not yet named in the project file, so the model starts
        // with no items.
        Assert.That(Flatten(backend.Solution.Projects.Single()), Is.Empty);

        // The file is rewritten directly on disk rather than through the frontend. Only the live
        // tracking can notice this change.
        System.IO.File.WriteAllText(solutionFile.Directory.Combine("App").Combine("App.csproj").FullPath,
          "<Project Sdk=\"Microsoft.NET.Sdk\"><ItemGroup><None Include=\"readme.txt\" /></ItemGroup></Project>");
        // Flatten is evaluated again on each check, so every check sees the model's current items.
        JetDispatcher.Run(() => !Flatten(backend.Solution.Projects.Single()).Any(), ShellEnds.Timeout);

        Assert.That(Flatten(backend.Solution.Projects.Single()).Select(item => item.Name), Is.EqualTo(new[] {"readme.txt"}));
      }
    }

    /// <summary>
    /// Walks depth-first in pre-order, yielding each item before the contents of that item when it
    /// is a folder. A project passes as the root folder, so Util comes before Util/Helper.cs. The
    /// walk is lazy and reads the model only when enumerated.
    /// </summary>
    private static IEnumerable<IProjectItem> Flatten(IProjectFolder folder) =>
      folder.GetSubItems().SelectMany(item => new[] {item}.Concat(item is IProjectFolder sub ? Flatten(sub) : Enumerable.Empty<IProjectItem>()));
  }
}
