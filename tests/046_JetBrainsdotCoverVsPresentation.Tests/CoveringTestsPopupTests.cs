/*
 * Tests the popup that lists the tests covering code, and the action that opens it from the
 * coverage tree. TestsViewModel gets its tests from a gathering delegate that runs on the thread
 * pool. It builds its caption from the counts of all, failed and outdated tests, lists failed
 * tests first, and names each test by namespace, name and session. Searching filters the tests.
 * The coverage tree action is created by reflection and checked for the workspace data it needs. A
 * snapshot with per-test coverage lets it be offered, and the snapshot's reverse coverage gives
 * the tests for a method and for its type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.ViewModels;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.CoverageTreeReverseCoverage;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.UI.RichText;
using JetBrains.Util;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  [TestFixture]
  public class CoveringTestsPopupTests
  {
    /// <summary>
    /// Every test is in the App.Tests namespace, so it shows as "App.Tests.&lt;name&gt;
    /// [&lt;session id&gt;]".
    /// </summary>
    private static IUnitTestElement Test(string name) =>
      Mock.Of<IUnitTestElement>(t => t.GetNamespace() == new UnitTestNamespace("App.Tests") && t.GetPresentation() == name);

    [Test]
    public void ThePopupListsTheCoveringTestsFailedFirstWithTheirSessionsAndCountsThem()
    {
      using var ide = new VsCoverageIde("class Calculator {}");
      var session = Mock.Of<IUnitTestSession>(s => s.Id == "Nightly");
      var adds = Test("AddsNumbers");
      var divides = Test("DividesByZero");
      var results = new Mock<IUnitTestResultManager>();
      // The arguments are status, outdated flag and message: AddsNumbers passed and is current,
      // while DividesByZero failed, is outdated and has a message.
      results.Setup(r => r.GetResult(adds, session)).Returns(new UnitTestResult(UnitTestStatus.Success, false, null));
      results.Setup(r => r.GetResult(divides, session)).Returns(new UnitTestResult(UnitTestStatus.Failed, true, "Divided by zero"));
      // Every test gets the same result data, an empty first string and two lines of an exception.
      results.Setup(r => r.GetResultData(It.IsAny<IUnitTestElement>(), session))
        .Returns(new UnitTestResultData("", new[] {"System.DivideByZeroException", " at Calculator.Divide"}));

      // As the popup of a statement's covering tests makes it: the tests are gathered off the main thread.
      var popup = new TestsViewModel(ide.Lifetime,
        (lifetime, sink) => Task.Run(() =>
        {
          sink.Add(Pair.Of(adds, session));
          sink.Add(Pair.Of(divides, session));
        }),
        (total, failed, outdated) => new RichText($"{total} tests, {failed} failed, {outdated} outdated"),
        () => new JetBrains.Application.DataContext.IDataRule[0], "PopupTestsViewer.Toolbar", null, results.Object, null, null,
        ide.Get<IShellLocks>());

      VsCoverageIde.RunUntil(() => popup.Caption.Value.Text == "2 tests, 1 failed, 1 outdated");
      // DividesByZero was added second but is listed first because it failed.
      Assert.That(popup.Tests.Select(t => t.Presentation.Value.Text),
        Is.EqualTo(new[] {"App.Tests.DividesByZero [Nightly]", "App.Tests.AddsNumbers [Nightly]"}));
      // The short message matches the failed result's message.
      Assert.That(popup.Tests.First().ShortMessage, Is.EqualTo("Divided by zero"));
    }

    [Test]
    public void SearchingThePopupHidesTheTestsWhoseShownNamesDoNotMatch()
    {
      using var ide = new VsCoverageIde("class Calculator {}");
      var session = Mock.Of<IUnitTestSession>(s => s.Id == "Nightly");
      var adds = Test("AddsNumbers");
      var divides = Test("DividesByZero");
      // Both tests passed and have empty result data, so the order and the caption count do not
      // depend on results.
      var results = Mock.Of<IUnitTestResultManager>(r => r.GetResult(It.IsAny<IUnitTestElement>(), session) == new UnitTestResult(UnitTestStatus.Success, false, null)
        && r.GetResultData(It.IsAny<IUnitTestElement>(), session) == new UnitTestResultData("", new string[0]));
      var popup = new TestsViewModel(ide.Lifetime,
        (lifetime, sink) => Task.Run(() =>
        {
          sink.Add(Pair.Of(adds, session));
          sink.Add(Pair.Of(divides, session));
        }),
        (total, failed, outdated) => new RichText($"{total} tests"),
        () => new JetBrains.Application.DataContext.IDataRule[0], "PopupTestsViewer.Toolbar", null, results, null, null,
        ide.Get<IShellLocks>());
      VsCoverageIde.RunUntil(() => popup.Caption.Value.Text == "2 tests");

      // The search runs on the shown names, which include the namespace and the session.
      popup.SearchCommand.Execute("Divides");
      // The search runs asynchronously, so the check waits until it has finished.
      VsCoverageIde.RunUntil(() => !popup.SearchInProgress.Value);
      // Tests that do not match stay in the list and are only marked as filtered.
      Assert.That(popup.Tests.Where(t => !t.IsFiltered.Value).Select(t => t.Presentation.Value.Text),
        Is.EqualTo(new[] {"App.Tests.DividesByZero [Nightly]"}));
    }

    [Test]
    public void ANodesCoveringTestsAreOfferedOnlyWhereTheSnapshotHoldsCoverageByTest()
    {
      using var ide = new VsCoverageIde("class Calculator {}");
      // The snapshot's method has one covered statement and no covering tests.
      var workspace = ide.ShowSnapshot(new CoveredMember("App", "", "Calculator", "Add", new[] {true}));
      var node = new CoverageNodeId(1);
      ide.DataContexts.RegisterDataRule(ide.Lifetime, "Coverage tree", CoverageTreeDataConstants.ActiveNodeIdsConstant, _ => new[] {node});
      // The action's type is internal and its constructor is not public, hence Activator with
      // nonPublic set to true.
      var showCoveringTests = (IExecutableAction) Activator.CreateInstance(typeof(TestsViewModel).Assembly
        .GetType("JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.Actions.ShowTestsCoveringCoverageTreeNodeAction"), true);

      // Outside a workspace's view there is nothing to show.
      Assert.That(showCoveringTests.Update(ide.Context, null, () => true), Is.False);

      // In the snapshot's view: this snapshot's file holds no coverage by test.
      ide.DataContexts.RegisterDataRule(ide.Lifetime, "Workspace", WorkspaceDataConstants.ActiveWorkspaceId, _ => workspace.GetComponent<WorkspaceId>());
      // Even in the snapshot's view, a file without coverage by test keeps the action hidden.
      Assert.That(showCoveringTests.Update(ide.Context, null, () => true), Is.False);
    }

    [Test]
    public void AMethodsCoveringTestsAreTheTestsWhoseRunsCoveredItInTheSnapshot()
    {
      using var ide = new VsCoverageIde("class Calculator {}");
      // Every covering test belongs to the session "Nightly".
      CoveringTestId Test(string id) => new CoveringTestId(new UnitTestPersistentElementId(id), "Nightly");
      var workspace = ide.ShowSnapshot(
        new CoveredMember("App", "", "Calculator", "Add", new[] {true}, coveringTests: new[] {Test("AddsNumbers"), Test("AddsNothing")}),
        new CoveredMember("App", "", "Calculator", "Divide", new[] {true, false}, coveringTests: new[] {Test("DividesByZero")}));
      // The tree reads as: one root node, whose only child is the type node, whose children are
      // the methods.
      var tree = workspace.SnapshotContainer.Value.GetComponent<ICoverageTreeStructureProvider>();
      var type = tree.GetChildren(tree.GetChildren(null).Single().Id).Single();
      var divide = tree.GetChildren(type.Id).Single(node => node.Name == "Divide");

      // The node's action in the snapshot's view is offered, and gathers the tests from the snapshot's reverse coverage.
      ide.DataContexts.RegisterDataRule(ide.Lifetime, "Coverage tree", CoverageTreeDataConstants.ActiveNodeIdsConstant, _ => new[] {divide.Id});
      ide.DataContexts.RegisterDataRule(ide.Lifetime, "Workspace", WorkspaceDataConstants.ActiveWorkspaceId, _ => workspace.GetComponent<WorkspaceId>());
      var showCoveringTests = (IExecutableAction) Activator.CreateInstance(typeof(TestsViewModel).Assembly
        .GetType("JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.Actions.ShowTestsCoveringCoverageTreeNodeAction"), true);
      // With a node chosen and the snapshot's workspace active, the action is offered because this
      // snapshot holds coverage by test.
      Assert.That(showCoveringTests.Update(ide.Context, null, () => true), Is.True);
      var reverseCoverage = workspace.SnapshotContainer.Value.GetComponent<ICoverageTreeReverseCoverageProvider>();
      // A method node gives only the tests recorded as covering that method.
      Assert.That(reverseCoverage.GetTestsCoveringNode(divide.Id).Select(test => (test.UnitTestPersistentElementId.Id, test.SessionId)),
        Is.EqualTo(new[] {("DividesByZero", "Nightly")}));
      // The type node gathers the covering tests of all of its methods.
      Assert.That(reverseCoverage.GetTestsCoveringNode(type.Id).Select(test => test.UnitTestPersistentElementId.Id),
        Is.EquivalentTo(new[] {"AddsNumbers", "AddsNothing", "DividesByZero"}));
    }
  }
}
