/*
 * Checks three presenters of the solution coverage browser: the drop-data action of snapshot
 * management, the browser's mirror of the notification sink, and the statistics type. The
 * management and statistics presenters are looked up by name and built by reflection. They get the
 * constructor arguments a workspace's container would hand in, mostly mocks. A workspace counts as
 * the solution's coverage when the mocked workspace context yields an
 * ISolutionCoverageWorkspaceController.
 */
using System;
using System.Linq;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters;
using System.Threading.Tasks;
using JetBrains.Application.UI.Progress;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Actions.WorkspaceView;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.UnitTesting;
using JetBrains.dotCover.Workspace.Contract.WorkspaceCore;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.DataFlow;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  [TestFixture]
  public class SolutionCoverageBrowserTests
  {
    [Test]
    public void DropDataActionOfTheSolutionsCoverageAsksAndThenDropsItsDataAndIsHiddenOutsideIt()
    {
      using var ide = new VsCoverageIde("class A { }");
      var updater = new Mock<ICumulativeSnapshotUpdater>();
      // ClearAsync returns a finished task, so dropping data completes at once.
      updater.Setup(u => u.ClearAsync(It.IsAny<ProgressId>())).Returns(Task.CompletedTask);
      var presenter = ManagementPresenter(ide, updater.Object, isSolutionCoverage: true);
      string question = null;
      var answer = false;
      // The dialog is replaced, so the test records the question and replies with the current
      // value of answer.
      presenter.ShowYesNoDialog = text => { question = text; return answer; };
      // The action finds the presenter through a data context built from the presenter's data
      // rules.
      var context = ide.DataContexts.CreateWithDataRules(ide.Lifetime, presenter.GetDataRules());
      var drop = new SolutionCoverageDropDataAction();

      Assert.That(drop.Update(context, new ActionPresentation(), () => true), Is.True);
      drop.Execute(context, () => { });
      Assert.That(question, Is.EqualTo("Are you sure you want to drop coverage data?"));
      // With a "no" reply the question is asked, but no data is cleared.
      updater.Verify(u => u.ClearAsync(It.IsAny<ProgressId>()), Times.Never);

      answer = true;
      drop.Execute(context, () => { });
      // A "yes" reply clears the data exactly once.
      updater.Verify(u => u.ClearAsync(It.IsAny<ProgressId>()), Times.Once);

      // Outside the solution's coverage the action is hidden.
      var other = ManagementPresenter(ide, Mock.Of<ICumulativeSnapshotUpdater>(), isSolutionCoverage: false);
      var presentation = new ActionPresentation();
      // This presenter's workspace context yields no controller, so it is not the solution's
      // coverage and the action is hidden.
      Assert.That(drop.Update(ide.DataContexts.CreateWithDataRules(ide.Lifetime, other.GetDataRules()), presentation, () => true), Is.False);
      Assert.That(presentation.Visible, Is.False);
    }

    [Test]
    public void BrowserShowsTheSinksNotificationsByKindWhileTheyLast()
    {
      using var ide = new VsCoverageIde("class A { }");
      var sink = Mock.Of<ISolutionCoverageNotificationsSink>();
      var controller = new Mock<ISolutionCoverageWorkspaceController>();
      // A notification added before the presenter exists is still shown by it.
      sink.Notifications.Add(JetBrains.Util.Pair.Of(NotificationType.Warning, "Coverage data is outdated"));
      var presenter = new SolutionCoverageBrowserPresenter(ide.Lifetime, sink, controller.Object,
        Mock.Of<IWorkspacePresentationFactory>(), new object[0]);

      // Each entry pairs the mapped kind with its message; the sink's Warning maps to the
      // presentation's Warning.
      Assert.That(presenter.Notifications.Select(n => (n.Type, n.Message)),
        Is.EqualTo(new[] {(Interactive.Presentation.Controls.Notifications.NotificationType.Warning, "Coverage data is outdated")}));
      sink.Notifications.Add(JetBrains.Util.Pair.Of(NotificationType.Information, "Covering tests"));
      // The sink's Information maps to the presentation's Info.
      Assert.That(presenter.Notifications.Last().Type, Is.EqualTo(Interactive.Presentation.Controls.Notifications.NotificationType.Info));
      sink.Notifications.RemoveAt(0);
      // Removing an entry from the sink removes it from the presenter.
      Assert.That(presenter.Notifications.Select(n => n.Message), Is.EqualTo(new[] {"Covering tests"}));

      // No workspace presentation exists yet.
      Assert.That(presenter.WorkspacePresentation.Value, Is.Null);
    }

    [Test]
    public void StatisticsTypeShowsTheCoverageOfAllTestsOrOfTheActiveSessionAndTellsWhereCoverageIsMissing()
    {
      using var ide = new VsCoverageIde("class A { }");
      // The session lives on the IDE's lifetime, so it lasts for the whole test.
      var session = Mock.Of<IUnitTestSession>(s => s.Id == "Session #1" && s.Lifetime == ide.Lifetime);
      // The active session's view model has no selected elements: its property holds null.
      var conductor = Mock.Of<IUnitTestSessionConductor>(c => c.ActiveSession == new Property<IUnitTestSessionTreeViewModelBase>("ActiveSession",
        Mock.Of<IUnitTestSessionTreeViewModelBase>(v => v.Session == session && v.SelectedElements == new Property<IEnumerable<IUnitTestElement>>("Selected", null))));
      var missing = new CollectionEvents<IUnitTestSession>("SessionsWithMissingCoverageInfo");
      var tracker = Mock.Of<ISolutionCoverageMissingCoverageInfoTracker>(t => t.SessionsWithMissingCoverageInfo == missing);
      // The repository returns one session and never fires its creation or destruction signals.
      var repository = Mock.Of<IUnitTestSessionRepository>(r => r.SessionCreated == new Signal<IUnitTestSession>() &&
        r.SessionDestroyed == new Signal<IUnitTestSession>() && r.Query() == new[] {session});
      var configurator = new Mock<IUnitTestsCoverageTreeConfigurator>();
      configurator.Setup(c => c.SetTotalGroupAsActiveAsync()).Returns(Task.CompletedTask);
      configurator.Setup(c => c.SetUnitTestSessionTotalGroupAsActiveAsync(It.IsAny<string>())).Returns(Task.CompletedTask);
      var workspaceContext = new Mock<IWorkspaceContext>();
      var controller = Mock.Of<ISolutionCoverageWorkspaceController>();
      // TryGetValue sets the out controller and returns true, so this workspace is the solution's
      // coverage.
      workspaceContext.Setup(c => c.TryGetValue(out controller)).Returns(true);
      var presentationContext = new WorkspacePresentationContext();
      // The browser's components, as it hands them to the workspace's presentation (the popup of tests is not shown here).
      foreach (var component in new object[] {repository, conductor, tracker, Mock.Of<ISolutionCoverageNotificationsSink>(), new PopupTestsViewer(null, null, null, null, null, null, null, null, null)})
        presentationContext.AddValue(component);

      // Made as a workspace's snapshot presentation container makes it, the workspace's components handed in.
      var presenter = (ISolutionCoverageStatisticsTypeFeaturePresenter) Activator.CreateInstance(typeof(ISolutionCoverageStatisticsTypeFeaturePresenter).Assembly
        .GetType("JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.SolutionCoverageStatisticsTypeFeaturePresenter"),
        ide.Lifetime, workspaceContext.Object, presentationContext, configurator.Object, Mock.Of<IWorkspaceSignalReceiver>(), ide.Get<ActionManager>(),
        ide.Get<IShellLocks>(), JetBrains.Util.Logging.Logger.GetLogger("Statistics"));

      // On creation the presenter activates the total group of all tests, once.
      configurator.Verify(c => c.SetTotalGroupAsActiveAsync(), Times.Once);
      // One session exists, and the name shown is the active session's Id.
      Assert.That((presenter.SessionsExist.Value, presenter.ActiveSessionName.Value), Is.EqualTo((true, "Session #1")));
      Assert.That(presenter.TestsWithMissingCoverageInfoFound.Value, Is.False);
      missing.Add(session);
      // Adding the session to the tracker's collection raises the flag.
      Assert.That(presenter.TestsWithMissingCoverageInfoFound.Value, Is.True);

      // Choosing the selected-session statistics type activates that session's total group by its
      // Id.
      presenter.StatisticsType.Value = StatisticsType.SelectedSession;
      configurator.Verify(c => c.SetUnitTestSessionTotalGroupAsActiveAsync("Session #1"), Times.Once);
      missing.Remove(session);
      // Removing the session from the collection clears the flag.
      Assert.That(presenter.TestsWithMissingCoverageInfoFound.Value, Is.False);
    }

    /// <summary>The snapshot management of a workspace's view, made as the workspace's presentation container makes it.</summary>
    private static ISolutionCoverageSnapshotManagementFeaturePresenter ManagementPresenter(VsCoverageIde ide,
      ICumulativeSnapshotUpdater updater, bool isSolutionCoverage)
    {
      var workspaceContext = new Mock<IWorkspaceContext>();
      var controller = Mock.Of<ISolutionCoverageWorkspaceController>();
      // Returning isSolutionCoverage decides whether the workspace is the solution's coverage;
      // false hides the drop action.
      workspaceContext.Setup(c => c.TryGetValue(out controller)).Returns(isSolutionCoverage);
      // Every progress request gets ProgressId(1).
      var progress = Mock.Of<IWorkspaceProgressTracker>(t =>
        t.CreateProgressId(It.IsAny<Lifetimes.Lifetime>(), It.IsAny<Application.Progress.IProgressIndicator>()) == new ProgressId(1));
      var type = typeof(ISolutionCoverageSnapshotManagementFeaturePresenter).Assembly
        .GetType("JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.SolutionCoverageSnapshotManagementFeaturePresenter");
      // Activator picks the constructor at runtime from the argument types, so the arguments must
      // fit one in order and type, or it throws MissingMethodException.
      return (ISolutionCoverageSnapshotManagementFeaturePresenter) Activator.CreateInstance(type, ide.Lifetime, workspaceContext.Object,
        Mock.Of<ISnapshotDialogManager>(), updater, progress, ide.Get<UITaskExecutor>());
    }
  }
}
