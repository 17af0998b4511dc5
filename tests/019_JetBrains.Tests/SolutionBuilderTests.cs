/*
 * Tests that write a solution to disk, open it in the backend and let the frontend end of
 * ShellEnds play the IDE. A fake IdeSolutionBuilder is bound on the frontend, and its proxy is
 * injected into the backend's solution components, so the backend's calls to
 * IVsSolutionBuilderInterop reach the fake and are recorded in its Calls list. The first test
 * changes the active configuration and reads back what SolutionConfigurationHolder recalculates
 * from the solution file. The second test sends a build request to the IDE and then fires the
 * IDE's build events from the frontend end. Recalculate waits for the holder's asynchronous
 * recalculation so the assertions see its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Collections.Viewable;
using JetBrains.Core;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.IDE.SolutionBuilder;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.SolutionBuilder;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.OopCommon;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Model;
using JetBrains.ProjectModel.Settings;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class SolutionBuilderTests
  {
    /// <summary>
    /// The solution builder's configurations, recalculated for the IDE's active configuration of a saved solution, come
    /// from the solution file: each project's configuration in the active one, and the projects each one's build waits
    /// for (its ProjectDependencies); a configuration that the file doesn't hold gives the projects none.
    /// </summary>
    [Test]
    public void TheActiveConfigurationsProjectsAndBuildOrderAreReadFromTheSolutionFile()
    {
      // Both the lifetime and the ends are disposed when the test ends, and that tears down every
      // binding and component made on them.
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        // Fixed GUIDs let the solution text name each project both in its Project line and in the
        // ProjectConfigurationPlatforms entries.
        var app = new Guid("11111111-1111-1111-1111-111111111111");
        var lib = new Guid("22222222-2222-2222-2222-222222222222");
        // App waits for Lib through ProjectDependencies. App has a Debug and a Release entry, and
        // Release maps to x64. Lib has only a Debug entry. The solution declares the Debug and
        // Release configurations only.
        var solutionFile = BackendSolution.WriteFiles(("App.sln",
          "Microsoft Visual Studio Solution File, Format Version 12.00\n" +
          $"Project(\"{{9A19103F-16F7-4668-BE54-9A1E7A4F7556}}\") = \"App\", \"App\\App.csproj\", \"{{{app}}}\"\n" +
          "\tProjectSection(ProjectDependencies) = postProject\n" +
          $"\t\t{{{lib}}} = {{{lib}}}\n" +
          "\tEndProjectSection\nEndProject\n" +
          $"Project(\"{{9A19103F-16F7-4668-BE54-9A1E7A4F7556}}\") = \"Lib\", \"Lib\\Lib.csproj\", \"{{{lib}}}\"\nEndProject\n" +
          "Global\n\tGlobalSection(SolutionConfigurationPlatforms) = preSolution\n" +
          "\t\tDebug|Any CPU = Debug|Any CPU\n\t\tRelease|Any CPU = Release|Any CPU\n\tEndGlobalSection\n" +
          "\tGlobalSection(ProjectConfigurationPlatforms) = postSolution\n" +
          $"\t\t{{{app}}}.Debug|Any CPU.ActiveCfg = Debug|AnyCPU\n\t\t{{{app}}}.Debug|Any CPU.Build.0 = Debug|AnyCPU\n" +
          $"\t\t{{{app}}}.Release|Any CPU.ActiveCfg = Release|x64\n\t\t{{{lib}}}.Debug|Any CPU.ActiveCfg = Debug|AnyCPU\n" +
          "\tEndGlobalSection\nEndGlobal\n"),
          ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"), ("Lib/Lib.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"));
        var backend = BackendSolution.Open(lifetime.Lifetime, ends, solutionFile);
        // The fake builder must be bound on the frontend before its proxy is injected into the
        // backend components on the next lines.
        ends.Frontend.InitBind(new IdeSolutionBuilder(), ends.Lifetime);
        var active = new ActiveConfiguration();
        var components = backend.SolutionComponents;
        PublishComponent.InjectProxyToContainer<IVsSolutionBuilderInterop>(ends.Lifetime, ends.Backend, components);
        components.Register(active);
        // The backend is told it can synchronize the project model from disk without Visual
        // Studio, and the wait that follows relies on the projects then appearing.
        ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime.Lifetime).ProjectSynchronizationSettings.Value =
          new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
        // The dispatcher is pumped while fewer than two projects are loaded, up to
        // ShellEnds.Timeout.
        JetDispatcher.Run(() => backend.Solution.Projects.Count < 2, ShellEnds.Timeout);
        var holder = components.Get<SolutionConfigurationHolder>();
        var projects = backend.Solution.GetAllProjects().Select(project => new ProjectWithData(project)).ToList();
        // Single throws unless exactly one project has the name. A project without a configuration
        // in the active one yields null through the null-conditional ToString.
        string ConfigurationOf(string name) =>
          holder.GetProjectsConfiguration(projects).TryGetConfiguration(projects.Single(project => project.Project.Name == name))?.ToString();
        // The build dependencies are looked up by the full path of the project file, so these
        // paths are the keys used below.
        var appFile = solutionFile.Directory.Combine("App").Combine("App.csproj").FullPath;
        var libFile = solutionFile.Directory.Combine("Lib").Combine("Lib.csproj").FullPath;

        // Under Release|Any CPU, App maps to Release|x64 and waits for Lib, while Lib has no
        // Release entry and no dependencies, so both of its lookups give null.
        active.ActiveConfigurationAndPlatform.Value = new SolutionConfigurationAndPlatform("Release", "Any CPU");
        Assert.That(Recalculate(holder), Is.True);
        Assert.That(holder.GetSolutionActiveConfiguration().ToString(), Is.EqualTo("Release|Any CPU"));
        Assert.That(holder.GetSolutionBuildDependencies().TryGetDependencies(appFile).ProjectFiles, Is.EqualTo(new[] {libFile}));
        Assert.That(holder.GetSolutionBuildDependencies().TryGetDependencies(libFile), Is.Null);
        Assert.That(ConfigurationOf("App"), Is.EqualTo("Release|x64"));
        Assert.That(ConfigurationOf("Lib"), Is.Null);

        // The Debug entry of Lib now applies and gives Debug|AnyCPU.
        active.ActiveConfigurationAndPlatform.Value = new SolutionConfigurationAndPlatform("Debug", "Any CPU");
        Assert.That(Recalculate(holder), Is.True);
        Assert.That(ConfigurationOf("Lib"), Is.EqualTo("Debug|AnyCPU"));
        // Test is not in the solution, so App gets no configuration, yet the recalculation still
        // reports true.
        active.ActiveConfigurationAndPlatform.Value = new SolutionConfigurationAndPlatform("Test", "Any CPU");
        Assert.That(Recalculate(holder), Is.True);
        Assert.That(ConfigurationOf("App"), Is.Null);
        // Only the missing configuration makes the recalculation return false.
        active.ActiveConfigurationAndPlatform.Value = MissingSolutionConfigurationAndPlatform.Instance;
        Assert.That(Recalculate(holder), Is.False);
      }
    }

    /// <summary>
    /// The backend builds the solution through the IDE's build manager: the runner asks the IDE to build the active
    /// configuration, and the watcher follows the IDE's build events on to the request: a project that fails has errors,
    /// the IDE's error list is shown, and the request, once the IDE's build is done, has not succeeded.
    /// </summary>
    [Test]
    public void ABuildRequestRunsInTheIdeAndItsResultIsReadBack()
    {
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        // A fresh GUID is enough here, because the solution text comes from
        // BackendSolution.SolutionText and nothing refers to the GUID again.
        var guid = Guid.NewGuid();
        var solutionFile = BackendSolution.WriteFiles(("App.sln", BackendSolution.SolutionText(("App", @"App\App.csproj", guid))),
          ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"));
        var backend = BackendSolution.Open(lifetime.Lifetime, ends, solutionFile);
        var ide = new IdeSolutionBuilder();
        ends.Frontend.InitBind(ide, ends.Lifetime);
        // These events live on the frontend end. The copy registered on the backend at the
        // component registration receives what is fired here.
        var ideEvents = new VsSolutionBuildEvents(ends.Lifetime, ends.Frontend);
        var components = backend.SolutionComponents;
        PublishComponent.InjectProxyToContainer<IVsSolutionBuilderInterop>(ends.Lifetime, ends.Backend, components);
        ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime.Lifetime).ProjectSynchronizationSettings.Value =
          new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
        // The dispatcher is pumped until at least one project has loaded.
        JetDispatcher.Run(() => backend.Solution.Projects.Count == 0, ShellEnds.Timeout);
        var runner = components.Get<VsSolutionBuilderRunner>();
        var builder = new JetBrains.ProjectModel.Features.SolutionBuilders.SolutionBuilder(lifetime.Lifetime, backend.Solution, runner);
        components.Register(builder).Register(new BuildRequestFactory(lifetime.Lifetime, backend.Solution))
          .Register(new VsSolutionBuildEvents(ends.Lifetime, ends.Backend));
        // Resolving the watcher creates it, so it follows the build events before any are fired.
        components.Get<VsSolutionBuildWatcher>();

        var request = builder.CreateBuildRequest(BuildSessionTarget.Build, null);
        builder.ExecuteBuildRequest(request);
        runner.ExecuteBuildRequest(request);
        // The IDE's two calls are awaited: the output window is shown first, then the solution
        // build starts with the target's string.
        JetDispatcher.Run(() => ide.Calls.Count < 2, ShellEnds.Timeout);
        Assert.That(ide.Calls, Is.EqualTo(new[] {"ActivateOutputWindow", "StartSimpleUpdateSolutionConfiguration Build"}));
        // This plays one IDE build: the build begins, App begins, App is done with false as its
        // success, and the build ends.
        ideEvents.OnBuildBegin.Fire(BuildSessionTarget.Build);
        ideEvents.OnBuildProjConfigBegin.Fire("App");
        ideEvents.OnBuildProjConfigDone.Fire(("App", false));
        ideEvents.OnBuildDone.Fire(Unit.Instance);
        // The dispatcher is pumped until the request's state gains the Finished flag.
        JetDispatcher.Run(() => !request.State.Value.HasFlag(BuildRunState.Finished), ShellEnds.Timeout);

        Assert.That(builder.RunningRequest.Value, Is.SameAs(request));
        // The failed App project gives the project and the request errors, and the request is not
        // successful.
        Assert.That(new[] {request.Suceeded.Value, request.HasErrors.Value, request.Projects.Single().HasErrors.Value}, Is.EqualTo(new[] {false, true, true}));
        // The error list is shown as a third call, after the build is done.
        JetDispatcher.Run(() => ide.Calls.Count < 3, ShellEnds.Timeout);
        Assert.That(ide.Calls.Last(), Is.EqualTo("ActivateErrorList"));
      }
    }

    /// <summary>
    /// Starts the holder's recalculation and pumps the dispatcher until the task completes. Reading
    /// Result then returns the outcome without blocking.
    /// </summary>
    private static bool Recalculate(SolutionConfigurationHolder holder)
    {
      var recalculated = holder.Recalculate();
      JetDispatcher.Run(() => !recalculated.IsCompleted, ShellEnds.Timeout);
      return recalculated.Result;
    }

    /// <summary>The IDE's active configuration of the solution, which it tells the backend.</summary>
    private sealed class ActiveConfiguration : IActiveConfigurationManager
    {
      /// <summary>
      /// The property starts at the missing configuration, so a recalculation gives false until a
      /// test sets a real one.
      /// </summary>
      public IProperty<ISolutionConfigurationAndPlatform> ActiveConfigurationAndPlatform { get; } =
        new Property<ISolutionConfigurationAndPlatform>("ActiveConfiguration", MissingSolutionConfigurationAndPlatform.Instance);
    }

    /// <summary>The IDE's builder of a saved solution.</summary>
    private sealed class IdeSolutionBuilder : RdExtReflectionBindableBase, IVsSolutionBuilderInterop
    {
      /// <summary>The calls that ask the IDE to show its windows or to build, in order.</summary>
      public readonly List<string> Calls = new List<string>();

      public IViewableProperty<bool> HasXamarinMacProjects { get; }

      public IDictionary<string, string> GetAdditionalBuildProperties() => new Dictionary<string, string>();

      public Task SaveSolution(Lifetime lifetime) => Task.CompletedTask;

      public Task<Dictionary<string, ProjectConfigurationAndPlatform>> GetProjectsConfigByProjectFile() => throw new NotSupportedException();

      public Task<bool> GetSolutionSaved() => Task.FromResult(true);

      /// <summary>
      /// The call is recorded whatever force is, so the tests see only that the error list was
      /// shown.
      /// </summary>
      public Task ActivateErrorList(bool force = false) => Note("ActivateErrorList");

      public Task ActivateOutputWindow() => Note("ActivateOutputWindow");

      public Task StartUpdateProjectConfigurations(List<IProjectSearchDescriptor> projectSearchDescriptors, IBuildSessionTarget vsOperation, int toInt) =>
        throw new NotSupportedException();

      public Task Abort() => Task.CompletedTask;

      /// <summary>
      /// The target's string is appended to the call name, and for BuildSessionTarget.Build the
      /// recorded call is the one the build test expects.
      /// </summary>
      public Task StartSimpleUpdateSolutionConfiguration(IBuildSessionTarget buildSessionTarget, uint dwDefQueryResults, bool supressUi) =>
        Note("StartSimpleUpdateSolutionConfiguration " + buildSessionTarget);

      public Task<bool> BuildInProgress() => Task.FromResult(false);

      /// <summary>
      /// Records the call's name under a lock on the list and returns a completed task, so the
      /// backend never waits on the fake.
      /// </summary>
      private Task Note(string call)
      {
        lock (Calls)
          Calls.Add(call);
        return Task.CompletedTask;
      }
    }
  }
}
