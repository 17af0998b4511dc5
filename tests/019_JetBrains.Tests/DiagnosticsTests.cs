/*
 * Tests the diagnostics interop, through which the IDE asks the backend to present a project model
 * element. A real solution with one SDK-style project is written to disk and opened by the
 * backend. Once the project loads, the frontend proxy asks about a file that exists and one that
 * does not. `Ask` turns each asynchronous answer into a plain string by pumping the dispatcher
 * until the call completes.
 */
using System;
using JetBrains.Application.SynchronizationPoint;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Diagnostics;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Settings;
using JetBrains.Threading;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class DiagnosticsTests
  {
    /// <summary>
    /// The IDE's diagnostics ask the backend how it sees an element of the project model: a file of a loaded project is
    /// answered with the backend's presentation of it, one that the model doesn't hold with none.
    /// </summary>
    [Test]
    public void TheIdeAsksForAnElementsPresentationAndTheProjectModelAnswers()
    {
      // The same guid goes into the solution text and into the search descriptor, so the
      // descriptor finds the loaded project.
      var guid = Guid.NewGuid();
      // Only Program.cs is written; Missing.cs exists neither on disk nor in the model.
      var solutionFile = BackendSolution.WriteFiles(("App.sln", BackendSolution.SolutionText(("App", @"App\App.csproj", guid))),
        ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"), ("App/Program.cs", "class Program {}"));
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var backend = BackendSolution.Open(lifetime.Lifetime, ends, solutionFile);
        // `Get` resolves the diagnostics component from the container here, after the
        // synchronization points it may need are registered.
        backend.SolutionComponents.Register(new SynchronizationPoints()).Get<IVisualStudioToBackendDiagnosticsActionsInterop>();
        // These settings let the backend load the project itself instead of leaving it to Visual
        // Studio; the wait below depends on that.
        ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime.Lifetime).ProjectSynchronizationSettings.Value =
          new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
        // Pumps until the project appears in the backend's model, so the queries don't race the
        // load.
        JetDispatcher.Run(() => backend.Solution.Projects.Count == 0, ShellEnds.Timeout);
        var diagnostics = ends.Frontend.ActivateBindProxy<IVisualStudioToBackendDiagnosticsActionsInterop>(lifetime.Lifetime);
        var project = new ProjectSearchDescriptor(guid);
        var program = solutionFile.Directory.Combine("App").Combine("Program.cs");

        // A file of the loaded project is presented as its full path.
        Assert.That(Ask(diagnostics, new ProjectFileSearchDescriptor(project, program)), Is.EqualTo(program.FullPath));
        Assert.That(Ask(diagnostics, new ProjectFileSearchDescriptor(project, solutionFile.Directory.Combine("App").Combine("Missing.cs"))), Is.Null);
      }
    }

    /// <summary>
    /// Starts the query and pumps the dispatcher until it completes, then returns its result; null
    /// means the model holds no such element.
    /// </summary>
    private static string Ask(IVisualStudioToBackendDiagnosticsActionsInterop diagnostics, IProjectModelElementSearchDescriptor element)
    {
      var presentation = diagnostics.TryGetProjectModelElementPresentationAsync(element);
      JetDispatcher.Run(() => !presentation.IsCompleted, ShellEnds.Timeout);
      return presentation.Result;
    }
  }
}
