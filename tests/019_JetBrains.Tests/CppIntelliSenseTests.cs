/*
 * Tests that the IntelliSense info an IDE sends for a C++ project reaches a hand-built provider,
 * which keeps it, reports changed files and answers lookups, and that a project sent no info stops
 * being waited for. Each test builds a solution holding one project file, wires the provider to
 * the backend end of a `ShellEnds` pair, and sends through the frontend proxy of
 * `ICppIntelliSenseInfoFrontToBackInterop`. It then pumps the dispatcher until the send completes
 * and the provider reports its added projects ready.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.changes;
using JetBrains.Application.Components;
using JetBrains.Application.SynchronizationPoint;
using JetBrains.Application.Threading;
using JetBrains.Platform.VisualStudio.Backend.SinceVs15;
using JetBrains.Platform.VisualStudio.Protocol.Backend.SinceVs15;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties.VCXProj;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.ProjectModel.Tasks;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class CppIntelliSenseTests
  {
    /// <summary>
    /// Only a root for paths: neither test writes files under it, and the provider gets these paths
    /// only as values.
    /// </summary>
    private static readonly FileSystemPath ourRoot = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "backend-cpp"));

    /// <summary>
    /// The IDE sends the IntelliSense info of a C++ project: the backend keeps it, tells the change manager which files'
    /// info changed, and gives a file without info of its own that of the deepest project folder holding it.
    /// </summary>
    [Test]
    public void TheIdesIntelliSenseInfoOfACppProjectReachesTheBackend()
    {
      using (var ends = new ShellEnds())
      {
        var guid = Guid.NewGuid();
        // The type guid list holds the VCX project type, which is what makes this project one the
        // provider gathers C++ info for.
        var descriptor = ProjectDescriptor.CreateByProjectFile(guid,
          new VCXProjectProperties(new List<Guid> {VCXProjectPropertiesFactory.VCXProjectTypeGuid}, null, null), null,
          new ProjectFileDescriptor(ourRoot / "App.vcxproj", null));
        var solution = new SolutionElement(ourRoot / "App.sln", null, null, null, null);
        IProject project;
        // The project is kept so the lookups at the end can name it; the IDE names it only by
        // `guid`.
        solution.Projects.Add(project = new ProjectImpl(descriptor, null));
        var changeManager = new ChangeManager();
        // The provider is built by hand from fresh components, not taken from a container, so its
        // primary-thread init is called explicitly right after.
        var provider = new CppIntelliSenseInfoProvider(ends.Lifetime, Logger.GetLogger<CppIntelliSenseTests>(), new ShellLocks(), ends.Backend, solution,
          changeManager, new BackendProjectModelLocator(solution), new ViewableProjectsCollection(solution), new SolutionLoadTasksScheduler(),
          new SynchronizationPoints(), null);
        ((IComponentWithAdditionalInitOnPrimaryThread) provider).InitOnPrimaryThread();
        // Advised before anything is sent, so the provider's entry in each change map is caught;
        // every event adds one item, even a null one.
        var changes = new List<CppIntelliSenseInfoChange>();
        changeManager.Changed2.Advise(ends.Lifetime, args => changes.Add((CppIntelliSenseInfoChange) args.ChangeMap.GetChange(provider)));
        // Nothing is ready until the IDE has sent info for the added project.
        Assert.That(provider.IsInfoForAddedProjectsReady.Value, Is.False);

        var ide = ends.Frontend.ActivateBindProxy<ICppIntelliSenseInfoFrontToBackInterop>(ends.Lifetime);
        // Two folder infos: the project root with "include" and its Source subfolder with
        // "source-include".
        var projectInfo = Info(ourRoot, "include");
        var sourceInfo = Info(ourRoot / "Source", "source-include");
        var file = new VirtualFileSystemPath((ourRoot / "main.cpp").FullPath);
        // Only main.cpp has a per-file entry; util.cpp is left out on purpose to exercise the
        // folder fallback.
        var sent = ide.UpdateIntelliSenseInfoAsync(new ProjectSearchDescriptor(guid),
          new CppProjectIntelliSenseInfo(new List<CppIntelliSenseInfo> {projectInfo, sourceInfo}, new Dictionary<VirtualFileSystemPath, CppIntelliSenseInfo> {{file, projectInfo}}));
        // Pumps the dispatcher while either the send is pending or the provider is not yet ready,
        // up to the shared timeout.
        JetDispatcher.Run(() => !sent.IsCompleted || !provider.IsInfoForAddedProjectsReady.Value, ShellEnds.Timeout);

        // Exactly one change, naming only main.cpp: a file with no entry of its own is not
        // reported as changed.
        Assert.That(changes.Single().ChangedFiles, Is.EqualTo(new[] {file}));
        Assert.That(provider.IsInfoForAddedProjectsReady.Value, Is.True);
        Assert.That(provider.GetIntelliSenseInfoForFile(project, file).IncludePaths, Is.EqualTo(new[] {"include"}));
        // util.cpp has no entry, so it takes the info of the deepest folder holding it. Source
        // beats the root, giving "source-include", not "include".
        Assert.That(provider.GetIntelliSenseInfoForFile(project, new VirtualFileSystemPath((ourRoot / "Source" / "util.cpp").FullPath)).IncludePaths,
          Is.EqualTo(new[] {"source-include"}));
      }
    }

    /// <summary>
    /// The IDE has no IntelliSense info for a C++ project and sends none: the backend no longer waits for the project's
    /// info, so the solution's synchronization point is not held for it.
    /// </summary>
    [Test]
    public void AProjectThatTheIdeHasNoInfoForIsNoLongerWaitedFor()
    {
      using (var ends = new ShellEnds())
      {
        var guid = Guid.NewGuid();
        var solution = new SolutionElement(ourRoot / "App.sln", null, null, null, null);
        solution.Projects.Add(new ProjectImpl(ProjectDescriptor.CreateByProjectFile(guid,
          new VCXProjectProperties(new List<Guid> {VCXProjectPropertiesFactory.VCXProjectTypeGuid}, null, null), null,
          new ProjectFileDescriptor(ourRoot / "App.vcxproj", null)), null));
        // No change subscription and no explicit primary-thread init here. Only the readiness flag
        // is watched.
        var provider = new CppIntelliSenseInfoProvider(ends.Lifetime, Logger.GetLogger<CppIntelliSenseTests>(), new ShellLocks(), ends.Backend, solution,
          new ChangeManager(), new BackendProjectModelLocator(solution), new ViewableProjectsCollection(solution), new SolutionLoadTasksScheduler(),
          new SynchronizationPoints(), null);
        Assert.That(provider.IsInfoForAddedProjectsReady.Value, Is.False);

        // A null project info stands for the IDE having no info for the project.
        var sent = ends.Frontend.ActivateBindProxy<ICppIntelliSenseInfoFrontToBackInterop>(ends.Lifetime)
          .UpdateIntelliSenseInfoAsync(new ProjectSearchDescriptor(guid), null);
        JetDispatcher.Run(() => !sent.IsCompleted || !provider.IsInfoForAddedProjectsReady.Value, ShellEnds.Timeout);

        Assert.That(provider.IsInfoForAddedProjectsReady.Value, Is.True);
      }
    }

    /// <summary>
    /// The other arguments are left empty, null or an empty path, so two infos differ only in their
    /// folder and include path.
    /// </summary>
    private static CppIntelliSenseInfo Info(FileSystemPath directory, string includePaths) =>
      new CppIntelliSenseInfo(new VirtualFileSystemPath(directory.FullPath), includePaths, new string[0], null, null, VirtualFileSystemPath.GetEmptyPathFor(InteractionContext.SolutionContext));
  }
}
