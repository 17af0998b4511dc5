/*
 * Tests the toolbar action of a unit test session that chooses the mode of continuous testing. A
 * data rule gives the action a session tree whose session is a mock, and the trigger mode is set
 * to Build. Executing the action turns continuous testing on in the mode that covers new and
 * outdated tests, and Update reports it as checked with text for that mode. Running the run-all
 * mode action then changes the mode. Executing the first action again leaves continuous testing
 * on.
 */
using JetBrains.Application.UI.Actions;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting.Settings;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Actions.UnitTestSession;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Common;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  [TestFixture]
  public class ContinuousTestingTests
  {
    [Test]
    public void SessionsBarActionTurnsContinuousTestingOnInCoverModeAndShowsWhatStartsIt()
    {
      using var ide = new VsCoverageIde("class A { }");
      var session = new Mock<IUnitTestSession>();
      session.Setup(s => s.Id).Returns("Session #1");
      var tree = Mock.Of<IUnitTestSessionTreeViewModelBase>(t => t.Session == session.Object);
      // The actions find the session through this rule's tree in ide.Context.
      ide.DataContexts.RegisterDataRule(ide.Lifetime, "Session", UnitTestDataConstants.UNIT_TEST_SESSION_TREE, _ => tree);
      // The Build trigger mode gives the text its "Autostart Tests on Build" prefix.
      ide.Settings.SetValue((ContinuousTestingSettings s) => s.TriggerMode, ContinuousTestingTriggerMode.Build);
      // The action is given the three mode actions it can choose from; the mode it picks by itself
      // is the cover mode asserted below.
      var action = new UnitTestSessionContinuousTestingModeAction(new RunAllContinuousTestingModeAction(),
        new RunNewAndOutdatedContinuousTestingModeAction(), new CoverNewAndOutdatedContinuousTestingModeAction());

      action.Execute(ide.Context);

      Assert.That(session.Object.ContinuousTestingIsOn.Value, Is.True);
      Assert.That(session.Object.ContinuousTestingMode.Value, Is.SameAs(DotCoverContinuousTestingModes.CoverNewAndOutdated));
      var presentation = new CheckedActionPresentation();
      // Update returns true when the action is available, and it fills in the checked state and
      // text of the presentation it is given.
      Assert.That(action.Update(ide.Context, presentation), Is.True);
      Assert.That(presentation.Checked, Is.True);
      Assert.That(presentation.Text, Is.EqualTo("Autostart Tests on Build: Cover New and Outdated Tests"));

      var runAll = new RunAllContinuousTestingModeAction();
      runAll.Execute(ide.Context);
      Assert.That(session.Object.ContinuousTestingMode.Value, Is.SameAs(DotCoverContinuousTestingModes.RunAll));
      // The same presentation object is reused, so its checked state now comes from the run-all
      // action.
      Assert.That(runAll.Update(ide.Context, presentation), Is.True);
      Assert.That(presentation.Checked, Is.True);

      // Turning it off asks first; with no one to answer, it stays on.
      action.Execute(ide.Context);
      Assert.That(session.Object.ContinuousTestingIsOn.Value, Is.True);
    }
  }
}
