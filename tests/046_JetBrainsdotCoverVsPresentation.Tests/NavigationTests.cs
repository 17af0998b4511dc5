/*
 * Checks the action that locates the code at the caret in the coverage tree of the active
 * workspace. A mocked document-to-tree mapper in the solution container supplies the node for an
 * offset. A real CoverageNodesSelector sits behind a mocked workspace presentation in the
 * registry. The test records which node the selector is asked to select.
 */
using System;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.DocumentModel;
using JetBrains.dotCover.Ide.Core.SourceCodeMapping.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.TextControl;
using JetBrains.Util;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  [TestFixture]
  public class NavigationTests
  {
    [Test]
    public void LocateInCoverageTreeSelectsTheNodeOfTheCodeAtTheCaretInTheActiveWorkspacesTree()
    {
      using var ide = new VsCoverageIde("class Calculator { int Add(int a, int b) { return a + b; } }");
      // The snapshot's single statement, "return a + b;", spans offsets 43–56 of this source.
      var workspace = ide.ShowSnapshot(new CoveredMember("App", "", "Calculator", "Add", new[] {true}, ide.SourceFile.FullPath, false, new[] {new TextRange(43, 56)}));
      // The coverage engine maps the statement at offset 43 to the tree's node 7.
      var node = new CoverageNodeId(7);
      var mapper = new Mock<IDocumentToCoverageTreeMapper>();
      // Only offset 43 is mapped; for any other offset the loose mock returns false.
      mapper.Setup(m => m.TryGetCoverageNodeIdByDocumentOffset(It.Is<DocumentOffset>(o => o.Offset == 43), It.IsAny<ILightContainer>(), out node)).Returns(true);
      ide.SolutionContainer.Register(mapper.Object);
      // The action type is found by name and built with non-public constructors allowed.
      var locate = (IExecutableAction) Activator.CreateInstance(typeof(JetBrains.dotCover.Vs.Presentation.Navigation.Actions.LocateInCoverageTreeProvider).Assembly
        .GetType("JetBrains.dotCover.Vs.Presentation.Navigation.Actions.LocateInCoverageTreeAction"), true);

      // The caret is outside the snapshot's code: nothing to locate.
      Assert.That(locate.Update(ide.Context, new ActionPresentation(), () => true), Is.False);

      // The window of results shows the workspace's coverage tree, whose selector the registry of views hands on.
      var selector = new JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.CoverageNodesSelector(ide.Lifetime);
      var view = Mock.Of<IWorkspacePresentation>(p => p.TryGetComponent<ICoverageNodesSelector>() == selector);
      // The view is registered under the shown workspace's id, which is how the action reaches
      // this selector from the active workspace.
      ide.Get<IWorkspacePresentationsRegistry>().RegisterWorkspacePresentation(ide.Lifetime, workspace.GetComponent<JetBrains.dotCover.Workspace.WorkspaceId>(), view);
      CoverageNodeId selected = null;
      selector.SelectCoverageNodeRequested.Advise(ide.Lifetime, id => selected = id);
      // Offset 43 is the start of the covered statement and the one offset the mapper answers.
      ide.TextControl.Caret.MoveTo(43, JetBrains.TextControl.CaretVisualPlacement.DontScrollIfVisible);
      Assert.That(locate.Update(ide.Context, new ActionPresentation(), () => true), Is.True);
      locate.Execute(ide.Context, () => { });
      // Execution asks the selector for node 7, the node the mapper returned.
      Assert.That(selected, Is.EqualTo(node));
    }
  }
}
