/*
 * Tests the coverage unit-testing host against a CoverageIde. It covers the remote host provider's
 * availability and the aborting of its launches, with the reason, while no remote server listens.
 * It checks how solution coverage binds its workspace as remote coverage turns on and fails to
 * connect. It also checks the checksum given when a document is saved and the command-line switch
 * that keeps intermediate data. Launch records output lines and the abort, and tests pump the
 * dispatcher with a timeout before asserting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using JetBrains.Application.Components;
using JetBrains.Application.License2;
using JetBrains.Application.License2.Evaluation;
using JetBrains.Common.Ide.Core.DocumentsMarkup;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel.Storage;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.HostProvider;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.HostProvider;
using JetBrains.dotCover.UnitTesting.ClientController.New;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.Threading;
using JetBrains.Util;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Tests
{
  [TestFixture]
  public class RemoteCoverageHostTests
  {
    [Test]
    public void LaunchThroughRemoteHostWhileServerIsDownIsAbortedWithTheReasonInItsOutput()
    {
      using var lifetime = new LifetimeDefinition();
      var ide = new CoverageIde(lifetime.Lifetime);
      // The provider is picked by its runtime type's name among the host provider container's
      // components.
      var host = ide.HostProviders.GetComponents<CoverageHostProvider>().Single(p => p.GetType().Name == "RemoteCoverageHostProvider");
      Assert.That(host.GetAvailability(), Is.EqualTo(HostProviderAvailability.Available), "the local host, while remote coverage is off");

      // After this, the settings point at a port where nothing listens.
      ide.TurnRemoteCoverageOnWithoutServer();
      Assert.That(host.GetAvailability(), Is.EqualTo(HostProviderAvailability.Unavailable));
      var used = new List<LicensedEntity>();
      // Records each licensed entity the evaluation tracker reports as used.
      ide.Shell.GetComponent<EvaluationTracker>().EntityUsedSignal.Advise(lifetime.Lifetime, used.Add);

      var launch = new Launch(ide.SolutionElement);
      var controller = (TaskRunnerHostControllerBase) host.CreateHostController(launch);
      // Pumps until the launch is aborted, for at most ten seconds.
      JetDispatcher.Run(() => !launch.Aborted, TimeSpan.FromSeconds(10));

      Assert.That(controller.HostId, Is.EqualTo(host.ID));
      Assert.That(controller.ClientControllerInfo.Type, Is.EqualTo(typeof(CoverageTaskRunnerClientControllerNew)));
      Assert.That(launch.Aborted, Is.True);
      // The reason arrives through Launch.Error, hence the "error: " prefix.
      Assert.That(launch.Lines, Does.Contain("error: Remote coverage analysis: Connecting with remote coverage server failed: Remote Coverage Server is not available"));
      // The session's progress notification is still present after the abort.
      Assert.That(ide.SessionNotifications.Has("operation: Remote coverage analysis is in progress"), Is.True);
      // The IDE's licensed entity was reported as used exactly once.
      Assert.That(used, Is.EqualTo(new[] {ide.LicensedEntity}));

      // The run's process is prepared while no server facade is got: it starts and ends with the launch.
      var exited = false;
      // The run is a mock whose Launch is this launch.
      var process = controller.StartProcess(new ProcessStartInfo("Tests.exe"), Mock.Of<IUnitTestRun>(r => r.Launch == launch),
        JetBrains.Util.Logging.Logger.GetLogger<RemoteCoverageHostTests>());
      process.Exited += (_, __) => exited = true;
      process.Start();
      // Waits up to ten seconds for the Exited event, which sets the flag.
      JetDispatcher.Run(() => !exited, TimeSpan.FromSeconds(10));
      Assert.That(exited, Is.True);
    }

    [Test]
    public void SolutionCoverageIsLocalWhileRemoteCoverageIsOffThenFollowsTheServerConnection()
    {
      using var lifetime = new LifetimeDefinition();
      var ide = new CoverageIde(lifetime.Lifetime);
      // Pumps until the mocked controller records its first call.
      JetDispatcher.Run(() => ide.WorkspaceController.Invocations.Count == 0, TimeSpan.FromSeconds(5));
      // With remote coverage off, the solution binds once, to the local workspace factory.
      ide.WorkspaceController.Verify(c => c.BindToWorkspaceAsync(ide.LocalWorkspaceFactory), Times.Once);

      ide.TurnRemoteCoverageOnWithoutServer();
      // The connecting notification is already shown when the settings wait returns.
      Assert.That(ide.SolutionNotifications.Has("operation: Connecting to Remote Coverage Server"), Is.True);
      JetDispatcher.Run(() => !ide.SolutionNotifications.Has("error: Failed to connect to Remote Coverage Server"), TimeSpan.FromSeconds(30));
      // Once the attempt fails, the connecting notification is gone and the error is the only
      // entry.
      Assert.That(ide.SolutionNotifications.Shown, Is.EqualTo(new[] {"error: Failed to connect to Remote Coverage Server"}));
      // Still one call in total: the failed connection did not bind the solution to another
      // workspace.
      ide.WorkspaceController.Verify(c => c.BindToWorkspaceAsync(It.IsAny<IWorkspaceFactory<IWorkspace>>()), Times.Once);
    }

    [Test]
    public void SavingTheDocumentOfTheFileGivesTheChecksumOfWhatIsSaved()
    {
      var folder = Path.Combine(Path.GetTempPath(), "saved-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      try
      {
        // Declared inside try, so the lifetime ends when the try block ends, before finally
        // deletes the folder.
        using var lifetime = new LifetimeDefinition();
        var ide = new CoverageIde(lifetime.Lifetime);
        var file = FileSystemPath.Parse(Path.Combine(folder, "Shop.cs"));
        var other = FileSystemPath.Parse(Path.Combine(folder, "Other.cs"));
        File.WriteAllText(file.FullPath, "class Shop {}");
        File.WriteAllText(other.FullPath, "class Other {}");
        var documents = ide.Solution.GetComponents<DocumentManager>().Single();
        var document = documents.GetOrCreateDocument(new ProjectFileImpl(file));
        var otherDocument = documents.GetOrCreateDocument(new ProjectFileImpl(other));
        var saved = new List<SavedStateChangedEventArgs>();
        // Subscribes to changes of the first file only.
        ide.Solution.GetComponents<DefaultDocumentSavedStatesProvider>().Single().AdviceSavedStateChanges(lifetime.Lifetime, file, saved.Add);

        ide.DocumentSaved.Fire(new DocumentSavedEventArgs(otherDocument));
        // A save of the other file gives no event for this one.
        Assert.That(saved, Is.Empty);
        ide.DocumentSaved.Fire(new DocumentSavedEventArgs(document));

        using var sha1 = SHA1.Create();
        Assert.That(saved.Single().FilePath, Is.EqualTo(file));
        // The checksum equals the SHA-1 hash of the file's bytes as they are on disk.
        Assert.That(saved.Single().Checksum.Checksum, Is.EqualTo(sha1.ComputeHash(File.ReadAllBytes(file.FullPath))));
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }

    [Test]
    public void KeepIntermediateDataSwitchOnTheCommandLineKeepsTheRunsIntermediateData()
    {
      using var lifetime = new LifetimeDefinition();
      // Both IDEs live on the same lifetime, each built from its own command line.
      Assert.That(new CoverageIde(lifetime.Lifetime, "/KeepIntermediateData").Solution.GetComponents<ICoverageHostControllerDebugModeOptions>().Single().KeepIntermediateData, Is.True);
      Assert.That(new CoverageIde(lifetime.Lifetime).Solution.GetComponents<ICoverageHostControllerDebugModeOptions>().Single().KeepIntermediateData, Is.False);
    }

    /// <summary>A launch of the unit test framework: its output's lines, and whether it was aborted.</summary>
    private sealed class Launch : IUnitTestLaunch, IUnitTestSession, IUnitTestLaunchOutput
    {
      private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

      public Launch(ISolution solution) => Solution = solution;

      /// <summary>
      /// Written under a lock, because output may come from other threads.
      /// </summary>
      public readonly List<string> Lines = new List<string>();
      /// <summary>
      /// Volatile so that the dispatcher loop polling it sees an abort made on another thread.
      /// </summary>
      public volatile bool Aborted;

      /// <summary>
      /// Session and Output are this object, so the launch serves as its own session and output.
      /// </summary>
      public IUnitTestSession Session => this;
      public IUnitTestLaunchOutput Output => this;
      public string Id => "launch";
      public ISolution Solution { get; }
      public Lifetime Lifetime => myLifetime.Lifetime;
      public void Abort() => Aborted = true;
      /// <summary>
      /// No test elements.
      /// </summary>
      public IEnumerable<IUnitTestElement> Elements => new IUnitTestElement[0];
      public void Trace(string message) => Add("trace: " + message);
      public void Info(string message) => Add("info: " + message);
      public void Warn(string message) => Add("warn: " + message);
      public void Error(string message) => Add("error: " + message);

      private void Add(string line)
      {
        lock (Lines)
          Lines.Add(line);
      }
    }
  }
}
