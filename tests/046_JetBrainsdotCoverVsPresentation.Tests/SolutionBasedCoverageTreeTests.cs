/*
 * Checks the toggle that matches a snapshot's coverage tree with the solution structure. Outside a
 * snapshot's view the toggle is hidden. Inside a data context built from the feature presenter's
 * data rules, each Execute flips the configurator's matching flag, and Update shows the flag as
 * the toggle's checked state.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.dotCover.Vs.Presentation.SolutionBasedCoverageTree.Actions;
using JetBrains.dotCover.Vs.Presentation.SolutionBasedCoverageTree.Presenters;
using JetBrains.dotCover.Workspace.Contract.SolutionBasedCoverageTree;
using JetBrains.dotCover.Workspace.Local;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  [TestFixture]
  public class SolutionBasedCoverageTreeTests
  {
    [Test]
    public void MatchWithSolutionStructureTurnsTheSnapshotTreesMatchingOnAndOffInTheWorkspacesView()
    {
      using var ide = new VsCoverageIde("class Calculator { }");
      var workspace = ide.ShowSnapshot(new CoveredMember("App", "", "Calculator", "Add", new[] {true}));
      var match = new MatchWithSolutionStructureAction();
      var presentation = new CheckedActionPresentation();

      // Outside a snapshot's view the toggle is hidden.
      Assert.That(match.Update(ide.Context, presentation), Is.False);
      // ide.Context carries no feature presenter, so Update hides the action.
      Assert.That(presentation.Visible, Is.False);

      // The snapshot's view holds the feature's presenter over the snapshot's tree.
      var tree = workspace.SnapshotContainer.Value.GetComponent<ISolutionBasedCoverageTreeConfigurator>();
      var feature = new SolutionBasedCoverageTreeFeaturePresenter(tree);
      // A data context built from the feature's data rules plays the part of the snapshot's view.
      var view = ide.DataContexts.CreateWithDataRules(ide.Lifetime, feature.GetDataRules());
      presentation = new CheckedActionPresentation();
      Assert.That(match.Update(view, presentation), Is.True);
      // Matching starts off, so the toggle is unchecked.
      Assert.That(presentation.Checked, Is.False);

      match.Execute(view);
      Assert.That(tree.GetSolutionStructureMatchingEnabled(), Is.True);
      // Update must run again before Checked shows the new state.
      match.Update(view, presentation);
      Assert.That(presentation.Checked, Is.True);
      match.Execute(view);
      Assert.That(tree.GetSolutionStructureMatchingEnabled(), Is.False);
    }
  }
}
