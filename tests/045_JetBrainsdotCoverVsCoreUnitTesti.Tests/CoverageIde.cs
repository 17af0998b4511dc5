using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Hosting;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel.Storage;
using JetBrains.dotCover.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Core.Infrastructure.Model.Interface;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.DataAccess.SnapshotCore.Dal.Interface;
using JetBrains.dotCover.Ide.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.ContinuousTesting.HostProvider;
using JetBrains.dotCover.Ide.Core.SolutionInfrastructure.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.dotCover.Shared.License;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.ContainersFactory;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Impl;
using JetBrains.Threading;
using JetBrains.Util;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Tests
{
  /// <summary>
  /// Visual Studio with the coverage tool, as the tests start it: the shell's components, those of an open solution and
  /// the unit test framework's host providers, made by the component container from the assemblies beside the tests.
  /// The coverage engine's and the IDE's own services, which the IDE hands in, are mocks; the notifications are kept.
  /// </summary>
  internal sealed class CoverageIde
  {
    /// <summary>
    /// Registered in the shell; tests change the IDE's settings through it.
    /// </summary>
    public readonly SettingsStore Settings = new SettingsStore();
    public readonly ComponentContainer Shell;
    public readonly ComponentContainer Solution;
    public readonly ComponentContainer HostProviders;
    public readonly SolutionElement SolutionElement;
    /// <summary>
    /// Kept as a Mock so tests can verify calls to BindToWorkspaceAsync.
    /// </summary>
    public readonly Mock<ISolutionCoverageWorkspaceController> WorkspaceController = new Mock<ISolutionCoverageWorkspaceController>();
    /// <summary>
    /// The same instance is registered in the solution and host provider containers, so tests can
    /// match it in verified calls.
    /// </summary>
    public readonly ILocalWorkspaceFactory LocalWorkspaceFactory = Mock.Of<ILocalWorkspaceFactory>();
    /// <summary>
    /// The document storage mock returns this as AfterDocumentSaved, so firing it stands for the
    /// IDE saving a document.
    /// </summary>
    public readonly Signal<DocumentSavedEventArgs> DocumentSaved = new Signal<DocumentSavedEventArgs>();
    /// <summary>
    /// Receives the solution's notifications. SessionNotifications receives those of any unit test
    /// session.
    /// </summary>
    public readonly Notifications SolutionNotifications = new Notifications();
    public readonly Notifications SessionNotifications = new Notifications();
    public readonly DotCoverLicensedEntity LicensedEntity = new VisualStudioLicensedEntity();
    /// <summary>
    /// With DefaultValue.Mock, members that have no setup return further mocks instead of null, so
    /// chains such as Events.DocumentEvents work.
    /// </summary>
    public readonly EnvDTE.DTE VisualStudio = new Mock<EnvDTE.DTE> {DefaultValue = DefaultValue.Mock}.Object;
    /// <summary>
    /// The suspender mock reads this each time it is asked, so setting it takes effect at once.
    /// </summary>
    public bool ContinuousTestingSuspended;

    /// <summary>
    /// The command-line arguments reach the shell's HostCommandLine, e.g. "/KeepIntermediateData".
    /// </summary>
    public CoverageIde(Lifetime lifetime, params string[] commandLine)
    {
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(ICoverageUnitTestingIdeZone));
      var parts = new ShellPartCatalogSet(catalog);
      Shell = new ComponentContainer(lifetime, catalog)
        .Register(Settings).Register(new NoSolution()).Register(new HostInfo("dotCover", "dotCoverTests", 1, false))
        .Register(new HostCommandLine(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), commandLine))
        .Register(new JetBrains.Application.Threading.ShellLocks()).Register(new SettingsSchema()).Register(LicensedEntity).Register(Mock.Of<ILightContainer>()).Register(Mock.Of<IWorkspaceContainersFactory>())
        .Register(Mock.Of<IWorkspacesRegistry>()).Register(new JetBrains.VsIntegration.Util.RawVsServiceProvider(Mock.Of<IServiceProvider>()));
      // Every shell registration comes before composition.
      Shell.ComposeAll();

      // Binding to any factory completes at once, with a finished task.
      WorkspaceController.Setup(c => c.BindToWorkspaceAsync(It.IsAny<IWorkspaceFactory<IWorkspace>>())).Returns(Task.FromResult(0));
      var documentStorage = new Mock<IDocumentStorageHelpers>();
      documentStorage.Setup(s => s.AfterDocumentSaved).Returns(DocumentSaved);
      var filters = new Mock<ISolutionFiltersProvider>();
      // Both filter lists are empty.
      filters.Setup(f => f.GetCoverageFilters()).Returns(new CoverageFilterSet(new CoverageFilter[0], new CoverageFilter[0]));
      var suspender = new Mock<IContinuousTestingTriggerSuspender>();
      // A lambda, not a value, so the flag is read at call time.
      suspender.Setup(s => s.IsSuspended()).Returns(() => ContinuousTestingSuspended);
      var solutionBuilder = new Mock<ISolutionBuilder>();
      solutionBuilder.Setup(b => b.RunningRequest).Returns(new Property<SolutionBuilderRequest>("SolutionBuilder.RunningRequest"));
      var sessionSinks = new Mock<IUnitTestSessionNotificationSinksRegistry>();
      // Every session gets the same sink.
      sessionSinks.Setup(r => r.GetOrCreateNotificationsSink(It.IsAny<IUnitTestSession>())).Returns(SessionNotifications);

      SolutionElement = new SolutionElement(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory).Combine("app.sln"), null, null, null, null);
      var changeManager = new JetBrains.Application.changes.ChangeManager();
      // Only catalog parts marked as solution components are taken here; anything else resolves
      // through the shell.
      Solution = new ComponentContainer(lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(parts).ChainTo(Shell)
        .Register(SolutionElement).Register(WorkspaceController.Object).Register(LocalWorkspaceFactory).Register(SolutionNotifications)
        .Register(Mock.Of<ISolutionCoverageDataLocationProvider>()).Register(sessionSinks.Object).Register(filters.Object)
        .Register(documentStorage.Object).Register(changeManager).Register(new DocumentManager(changeManager))
        .Register(VisualStudio).Register(suspender.Object).Register(solutionBuilder.Object)
        .Register(Mock.Of<IContinuousTestingFiltersProvider>()).Register(Mock.Of<IUnitTestSessionRepository>())
        .Register(Mock.Of<ISolutionCoverageThreading>()).Register(Mock.Of<JetBrains.ProjectModel.Tasks.ISolutionLoadTasksScheduler>());
      // Links the solution element to this container before the container composes its components.
      SolutionModelEx.AttachComponentContainer(SolutionElement, Solution);
      Solution.ComposeAll();

      // Takes the catalog parts marked with the host provider attribute. The launch services they
      // use are mocks.
      HostProviders = new ComponentContainer(lifetime, "UnitTestHostProviders").RegisterCatalog<UnitTestHostProviderAttribute>(parts)
        .ChainTo(Shell).Register(LocalWorkspaceFactory).Register(Mock.Of<IConfigurationFactory>()).Register(Mock.Of<IConfiguratorFacade>())
        .Register(Mock.Of<IProfilerLauncher>()).Register(Mock.Of<ICommandLineParametersProvider>()).Register(Mock.Of<ICoverageSnapshotManager>());
      HostProviders.Compose();
    }

    /// <summary>Turns remote coverage on, with a server at a port of this machine where none listens, and waits until the
    /// IDE follows the settings.</summary>
    public void TurnRemoteCoverageOnWithoutServer()
    {
      // Address and port are set before Enabled, so the switch turns on with the whole server
      // address already in place.
      Settings.SetValue((RemoteCoverageSettings key) => key.IpAddressOrHostName, "localhost");
      Settings.SetValue((RemoteCoverageSettings key) => key.Port, ClosedPort());
      Settings.SetValue((RemoteCoverageSettings key) => key.Enabled, true);
      var status = Shell.GetComponent<IRemoteCoverageServerConnectionStatusProvider>().ConnectionStatus;
      // Pumps while the connection status is still None, for at most five seconds. Nothing is
      // checked afterwards, so the method returns even if it timed out.
      JetDispatcher.Run(() => status.Value == RemoteCoverageServerConnectionStatus.None, TimeSpan.FromSeconds(5));
    }

    /// <summary>
    /// Binding to port 0 lets the system choose a free loopback port. The listener is stopped
    /// before returning, so nothing listens there.
    /// </summary>
    private static int ClosedPort()
    {
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var port = ((IPEndPoint) listener.LocalEndpoint).Port;
      listener.Stop();
      return port;
    }

    /// <summary>The IDE's tracker of the open solution: none is open.</summary>
    private sealed class NoSolution : ISolutionStateTracker
    {
      /// <summary>
      /// Always null.
      /// </summary>
      public ISolution Solution => null;
    }

    /// <summary>The coverage tool as Visual Studio licenses it; no package holds it here.</summary>
    private sealed class VisualStudioLicensedEntity : DotCoverLicensedEntity
    {
      /// <summary>
      /// Passes false to the base constructor.
      /// </summary>
      public VisualStudioLicensedEntity() : base(false)
      {
      }

      public override string ProductGuid => null;

      public override IEnumerable<string> Signatures => new string[0];
    }

    /// <summary>The notifications shown, as kind and text; those of a lifetime or a cookie go when it ends.</summary>
    public sealed class Notifications : ISolutionCoverageNotificationsSink
    {
      /// <summary>
      /// Entries read "kind: text", e.g. "operation: Connecting to Remote Coverage Server".
      /// </summary>
      public readonly List<string> Shown = new List<string>();

      /// <summary>
      /// Keeps operation notifications and drops every error and warning.
      /// </summary>
      public void ClearErrorsAndWarnings() => Shown.RemoveAll(n => !n.StartsWith("operation"));

      public IDisposable AddOperationNotification(string text)
      {
        Add("operation: " + text);
        // Disposing removes the entry. List.Remove drops one matching entry per call, so two equal
        // notifications need two disposals.
        return Disposable.CreateAction(() => Remove("operation: " + text));
      }

      public void AddOperationNotification(string text, Lifetime lifetime)
      {
        Add("operation: " + text);
        // Removed when the lifetime terminates.
        lifetime.OnTermination(() => Remove("operation: " + text));
      }

      public void AddOperationNotification(string text, System.Threading.Tasks.Task task)
      {
        Add("operation: " + text);
        // Removed once the task ends, whether it succeeded, failed or was cancelled. The
        // continuation may run on another thread, which is why Remove locks.
        task.ContinueWith(_ => Remove("operation: " + text));
      }

      public void AddWarningNotification(string text) => Add("warning: " + text);

      public void AddErrorNotification(string text) => Add("error: " + text);

      /// <summary>
      /// Unlike the one-argument overload, this error is removed when the lifetime ends.
      /// </summary>
      public void AddErrorNotification(string text, Lifetime lifetime)
      {
        Add("error: " + text);
        lifetime.OnTermination(() => Remove("error: " + text));
      }

      private void Add(string notification)
      {
        // Locked because removals can come from task continuations and lifetimes on other threads.
        lock (Shown)
          Shown.Add(notification);
      }

      private void Remove(string notification)
      {
        lock (Shown)
          Shown.Remove(notification);
      }

      /// <summary>
      /// Locked like Add and Remove, so a test can poll while a continuation removes an entry.
      /// </summary>
      public bool Has(string notification)
      {
        lock (Shown)
          return Shown.Contains(notification);
      }
    }
  }
}
