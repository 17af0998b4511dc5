/*
 * Offers a "Covering Tests" entry in the navigate-from-here menu at the editor caret and, when it
 * is chosen, shows the tests that cover the code there. CanShowTests and ShowTests use the same
 * two-stage lookup. First they search the document's coverage markup near the caret for unit-test
 * coverage details. Failing that, they map the caret offset through the active workspace's
 * snapshot container to a coverage tree node. CreateWorkflow adds the entry only when CanShowTests
 * succeeds, and its callback later runs ShowTests with the same data context. The action class
 * binds this provider to a menu action with shortcuts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface.UnitTesting;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.DataContext;
using JetBrains.dotCover.Ide.Core.SourceCodeMapping.Model.Interface;
using JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Core;
using JetBrains.MelbeTra.Feature.Services.ActionsMenu;
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.UI.Icons;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.Actions
{
  [ContextNavigationProvider]
  public class ShowTestsCoveringEditorContextProvider : INavigateFromHereProvider
  {
    /// <summary>
    /// Returns true if either stage finds covering tests. With no editor context it returns false
    /// straight away.
    /// </summary>
    private static bool CanShowTests(IDataContext context)
    {
      var editorContext = context.GetData(DocumentModelDataConstants.EDITOR_CONTEXT);
      if (editorContext == null)
        return false;

      var provider = context.GetComponent<IDocumentCoverageMarkupProvider>();
      var coverageMarkup = provider.TryGetCoverageMarkup(editorContext.Document);
      if (coverageMarkup != null)
      {
        // The range covers one character on each side of the caret, so a caret at 10 checks 9 to
        // 11. At offset 0, Math.Max clamps the start to 0.
        var coverage = coverageMarkup.GetCoverageOver(
          new TextRange(
            Math.Max(0, editorContext.CaretOffset.Offset - 1), editorContext.CaretOffset.Offset + 1));
        // One statement with unit-test details is enough. Any other kind of detail falls through
        // to the workspace stage.
        if (
          coverage.Any(
            st => st.Second.CoverageDetails is IUnitTestsCoverageDetails))
          return true;
      }

      var coverageWorkspaceTracker = context.GetComponent<IActiveWorkspaceTracker>();

      var workspace = coverageWorkspaceTracker.ActiveWorkspace.Value;
      // The null-conditional access means that a missing workspace and a workspace with no
      // snapshot container both end in false.
      var snapshotContainer = workspace?.SnapshotContainer.Value;
      if (snapshotContainer == null)
        return false;

      var mapper = context.GetComponent<IDocumentToCoverageTreeMapper>();
      if (!mapper.TryGetCoverageNodeIdByDocumentOffset(editorContext.CaretOffset, snapshotContainer,
        out var coverageNodeId))
        return false;

      return ShowCoveringTestsActionHelper.CanShowTestsCoveringCoverageTreeNode(workspace, coverageNodeId);
    }

    /// <summary>
    /// Uses the same two stages as CanShowTests, but opens a popup instead of returning a flag. The
    /// markup stage returns early, so the tree-node stage runs only as a fallback.
    /// </summary>
    private static void ShowTests(IDataContext context)
    {
      var editorContext = context.GetData(DocumentModelDataConstants.EDITOR_CONTEXT);
      if (editorContext == null)
        return;

      var threading = context.GetComponent<IShellLocks>();
      var documentManager = context.GetComponent<DocumentManager>();

      // The document manager's path is preferred, and the project file location is the fallback.
      // actionFile may still end up null.
      var filePath = documentManager.TryGetDocumentFilePath(editorContext.Document);
      if (filePath == null)
      {
        var projectFile = documentManager.TryGetProjectFile(editorContext.Document);
        if (projectFile != null)
          filePath = projectFile.Location;
      }
      var actionFile = filePath != null ? filePath.FullPath : null;
      var documentCoords = editorContext.Document.GetCoordsByOffset(editorContext.CaretOffset.Offset);
      var popup = context.GetComponent<CoveringTestsViewer.CoveringTestsViewer>();
      var windowContextSource = context.GetData<PopupWindowContextSource>(JetBrains.Application.UI.DataContext.UIDataConstants.PopupWindowContextSource);

      var markupProvider = context.GetComponent<IDocumentCoverageMarkupProvider>();
      var coverageMarkup = markupProvider.TryGetCoverageMarkup(editorContext.Document);
      if (coverageMarkup != null)
      {
        // The character at the caret is tried first and the one before it second. For a caret at
        // 10, that is 10 to 11, then 9 to 10, so a caret just after a statement still finds it.
        var coverage = coverageMarkup.GetCoverageOver(
            new TextRange(editorContext.CaretOffset.Offset, editorContext.CaretOffset.Offset + 1)).ToList();

        if (coverage.IsEmpty())
        {
          coverage = coverageMarkup.GetCoverageOver(
              new TextRange(Math.Max(0, editorContext.CaretOffset.Offset - 1), editorContext.CaretOffset.Offset))
            .ToList();
        }

        // When several statements overlap, the one with the highest ZIndex wins. FirstOrDefault
        // gives a default pair when nothing matched, and IsEmpty is checked against that before
        // use.
        var file = coverage.OrderByDescending(s => s.Second.StatementInfo.ZIndex).FirstOrDefault();
        if (!file.IsEmpty())
        {
          var coverageDetails = file.Second.CoverageDetails as IUnitTestsCoverageDetails;
          if (coverageDetails != null)
          {
            // file.First is the statement's text range. The tests are not gathered here: the popup
            // calls the lambda with its own lifetime and sink.
            popup.ShowCoveringTests(new DocumentRange(editorContext.Document, file.First), actionFile,
              (int) documentCoords.Line,
              (lt, testsSink) =>
                CollectTestsCoveringStatement(lt, coverageDetails, testsSink, threading), null,
              windowContextSource);
            return;
          }
        }
      }

      // This is reached when there is no markup, no statement, or the details are not unit-test
      // details.
      var coverageWorkspaceTracker = context.GetComponent<IActiveWorkspaceTracker>();

      var workspace = coverageWorkspaceTracker.ActiveWorkspace.Value;
      var snapshotContainer = workspace?.SnapshotContainer.Value;
      if (snapshotContainer == null)
        return;

      var mapper = context.GetComponent<IDocumentToCoverageTreeMapper>();
      if (!mapper.TryGetCoverageNodeIdByDocumentOffset(editorContext.CaretOffset, snapshotContainer,
        out var coverageNodeId))
        return;
      // The node is checked again here instead of relying on the earlier CanShowTests result.
      if (!ShowCoveringTestsActionHelper.CanShowTestsCoveringCoverageTreeNode(workspace, coverageNodeId))
        return;

      ShowCoveringTestsActionHelper.ShowTestsCoveringCoverageTreeNode(context, workspace, coverageNodeId,
        actionFile, (int) documentCoords.Line);
    }

    /// <summary>
    /// Gathers the tests on a free-threaded task bound to the popup's lifetime. The lock on the
    /// sink serializes the additions with any other code that locks the same collection.
    /// </summary>
    private static Task CollectTestsCoveringStatement(Lifetime lifetime,
      IUnitTestsCoverageDetails statementCoverageDetails, ICollection<Pair<IUnitTestElement, IUnitTestSession>> testsSink, 
      IThreading threading)
    {
      return threading.Tasks.StartNew(lifetime, Scheduling.FreeThreaded,
        () =>
        {
          var suites = statementCoverageDetails.GetCoveringTests();

          lock (testsSink)
          {
            testsSink.AddRange(suites);
          }
        });
    }

    /// <summary>
    /// Yields zero or one entry. dataContext is captured, so ShowTests reads the same context when
    /// the entry is invoked.
    /// </summary>
    public IEnumerable<ContextNavigation> CreateWorkflow(IDataContext dataContext)
    {
      if (CanShowTests(dataContext))
        yield return new ContextNavigation("Covering Tests", null, NavigationActionGroup.Other,
          () => ShowTests(dataContext), null, null);
    }

  }

  /// <summary>
  /// The base class's type argument ties this action to the provider. The Insert interfaces place
  /// it in the coverage explorer, code window and context navigation groups.
  /// </summary>
  [ActionAttribute("Show &Covering Tests", Id = 6339,
    VsShortcuts = new[] {"Control+Alt+K T", "Control+Alt+K Control+Alt+T"},
    IdeaShortcuts = new[] { "Control+Alt+K T", "Control+Alt+K Control+Alt+T" })]
  public class ShowTestsCoveringEditorContextAction : ContextNavigationActionBase<ShowTestsCoveringEditorContextProvider>, 
    INeedMainThreadToUpdateAction,
    IInsertLast<CoverageExplorerActionGroup>,
    IInsertAfter<VsCodeWindow2ActionGroup, UnitTestContextMenuActionGroup>,
    IInsertLast<ContextNavigateOpenInGroup>
  {
  }
}
