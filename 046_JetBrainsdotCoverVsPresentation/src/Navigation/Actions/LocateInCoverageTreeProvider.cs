/*
 * Offers a Coverage Tree navigation entry when the caret in the current editor maps to a node of
 * the active workspace's coverage snapshot. Choosing the entry selects that node in the
 * workspace's coverage tree. CreateWorkflow runs the availability check, and the entry's callback
 * runs the locate step later. Each step resolves the editor context, active workspace, snapshot
 * container and node id on its own, so the locate step checks every piece again and returns
 * silently if any is missing.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.DataContext;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Ide.Core.SourceCodeMapping.Model.Interface;
using JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;

namespace JetBrains.dotCover.Vs.Presentation.Navigation.Actions
{
  [ContextNavigationProvider]
  public class LocateInCoverageTreeProvider : INavigateFromHereProvider
  {
    /// <summary>
    /// Requires an editor context, an active workspace with a snapshot container, and a coverage
    /// node at the caret offset. The node id found here is discarded; only its existence matters.
    /// </summary>
    private static bool CanLocateInCoverageTree(IDataContext context)
    {
      var documentEditorContext = context.GetData(DocumentModelDataConstants.EDITOR_CONTEXT);
      if (documentEditorContext == null)
      {
        return false;
      }
      var activeWorkspaceTracker = context.GetComponent<IActiveWorkspaceTracker>();
      var activeWorkspace = activeWorkspaceTracker.ActiveWorkspace.Value;
      if (activeWorkspace == null)
      {
        return false;
      }
      var snapshotContainer = activeWorkspace.SnapshotContainer.Value;
      if (snapshotContainer == null)
      {
        return false;
      }
      var documentToCoverageTreeMapper = context.GetComponent<IDocumentToCoverageTreeMapper>();
      return documentToCoverageTreeMapper.TryGetCoverageNodeIdByDocumentOffset(documentEditorContext.CaretOffset, snapshotContainer, out _);
    }

    /// <summary>
    /// Runs from the navigation callback, after the check, so each lookup is repeated. A missing
    /// presentation or a missing node selector leaves the tree untouched.
    /// </summary>
    private static void LocateInCoverageTree(IDataContext context)
    {
      var activeWorkspaceTracker = context.GetComponent<IActiveWorkspaceTracker>();
      var activeWorkspace = activeWorkspaceTracker.ActiveWorkspace.Value;
      if (activeWorkspace == null)
      {
        return;
      }

      var snapshotContainer = activeWorkspace.SnapshotContainer.Value;
      if (snapshotContainer == null)
      {
        return;
      }

      var documentEditorContext = context.GetData(DocumentModelDataConstants.EDITOR_CONTEXT);
      if (documentEditorContext == null)
      {
        return;
      }

      var documentToCoverageTreeMapper = context.GetComponent<IDocumentToCoverageTreeMapper>();
      if (!documentToCoverageTreeMapper.TryGetCoverageNodeIdByDocumentOffset(documentEditorContext.CaretOffset, snapshotContainer, out var coverageNodeId))
      {
        return;
      }

      var workspacePresentationsRegistry = context.GetComponent<IWorkspacePresentationsRegistry>();
      // Presentations are looked up by the workspace's WorkspaceId component, not by the workspace
      // object.
      var workspacePresentation = workspacePresentationsRegistry.TryGetWorkspacePresentation(activeWorkspace.GetComponent<WorkspaceId>());

      if (workspacePresentation == null)
      {
        return;
      }

      var coverageNodesSelector = workspacePresentation.TryGetComponent<ICoverageNodesSelector>();
      if (coverageNodesSelector == null)
      {
        return;
      }

      coverageNodesSelector.SelectCoverageNode(coverageNodeId);
    }

    /// <summary>
    /// Yields either zero entries or one. Because this is an iterator, the check runs only when the
    /// result is enumerated, and the callback keeps the same data context.
    /// </summary>
    public IEnumerable<ContextNavigation> CreateWorkflow(IDataContext dataContext)
    {
      if (CanLocateInCoverageTree(dataContext))
      {
        // MelbeTra disable once StringLiteralTypo
        yield return new ContextNavigation("Coverage Tree", null, NavigationActionGroup.Other,
          () => { LocateInCoverageTree(dataContext); });
      }
    }
  }
}
