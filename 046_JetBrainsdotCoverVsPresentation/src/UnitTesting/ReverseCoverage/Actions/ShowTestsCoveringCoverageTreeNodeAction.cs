/*
 * Adds a "Show Covering Tests" entry to the coverage tree context menu and opens a popup listing
 * the unit tests that cover the selected node. The entry is enabled, and runs, only when exactly
 * one node is active and the active workspace can be found by id. The workspace must also have a
 * loaded snapshot with per-test coverage data. Execute repeats every check from Update before
 * delegating to the helper. The helper resolves a display description for the node and hands the
 * covering tests viewer a callback. That callback fills the viewer's sink on a free-threaded task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.DataContext;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Actions;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.ViewModels;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.CoverageTreeReverseCoverage;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Elements;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util;
using JetBrains.Util.Threading;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.Actions
{
  [ActionAttribute("Show Covering Tests", Id = 6340)]
  internal class ShowTestsCoveringCoverageTreeNodeAction : IExecutableAction, INeedMainThreadToUpdateAction, IInsertFirst<CoverageTreeContextMenuActionGroup>
  {
    /// <summary>
    /// Returns true only if active node ids and a workspace id are present and there is a single
    /// node. A registered workspace must also match the id, and the helper must report per-test
    /// info as available.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var activeNodes = context.GetData(CoverageTreeDataConstants.ActiveNodeIdsConstant);
      if (activeNodes == null)
        return false;

      var activeWorkspaceId = context.GetData(WorkspaceDataConstants.ActiveWorkspaceId);
      if (activeWorkspaceId == null)
        return false;

      var activeNodesList = activeNodes.AsList();
      // Selections of zero or several nodes disable the action.
      if (!activeNodesList.IsSingle())
        return false;

      var workspacesRegistry = context.GetComponent<IWorkspacesRegistry>();
      // The workspace is found by comparing its WorkspaceId component with the id from the data
      // context; no match leaves it null.
      var activeWorkspace = workspacesRegistry.Workspaces.FirstOrDefault(w => w.GetComponent<WorkspaceId>() == activeWorkspaceId);
      return
        activeWorkspace != null &&
        ShowCoveringTestsActionHelper.CanShowTestsCoveringCoverageTreeNode(activeWorkspace, activeNodesList.First());
    }

    /// <summary>
    /// Each failed check returns silently, so an invalid context produces no popup and no error.
    /// </summary>
    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var activeNodes = context.GetData(CoverageTreeDataConstants.ActiveNodeIdsConstant);
      if (activeNodes == null)
        return;

      var activeWorkspaceId = context.GetData(WorkspaceDataConstants.ActiveWorkspaceId);
      if (activeWorkspaceId == null)
        return;

      var workspacesRegistry = context.GetComponent<IWorkspacesRegistry>();
      var activeWorkspace = workspacesRegistry.Workspaces.FirstOrDefault(w => w.GetComponent<WorkspaceId>() == activeWorkspaceId);
      if (activeWorkspace == null)
        return;

      var activeNodesList = activeNodes.AsList();
      if (!activeNodesList.IsSingle())
        return;

      var nodeToShowInEditor = activeNodesList.First();
      if (!ShowCoveringTestsActionHelper.CanShowTestsCoveringCoverageTreeNode(activeWorkspace, nodeToShowInEditor))
        return;

      ShowCoveringTestsActionHelper.ShowTestsCoveringCoverageTreeNode(context, activeWorkspace, nodeToShowInEditor);
    }
  }

  internal static class ShowCoveringTestsActionHelper
  {
    /// <summary>
    /// True only when the workspace has a snapshot container and its reverse coverage provider has
    /// per-test information.
    /// </summary>
    public static bool CanShowTestsCoveringCoverageTreeNode(IWorkspace workspace, CoverageNodeId coverageNodeId)
    {
      var container = workspace.SnapshotContainer.Value;
      if (container == null)
        return false;

      var reverseCoverageProvider = container.GetComponent<ICoverageTreeReverseCoverageProvider>();
      return reverseCoverageProvider.IsPerTestInfoAvailable();
    }

    /// <summary>
    /// The document file name and line number default to null and -1 and are passed unchanged to
    /// the viewer. The action's Execute uses these defaults.
    /// </summary>
    public static void ShowTestsCoveringCoverageTreeNode(IDataContext context, IWorkspace workspace, CoverageNodeId coverageNodeId, string documentFileName = null, int documentLineNumber = -1)
    {
      var container = workspace.SnapshotContainer.Value;
      if (container == null)
        return;

      var reverseCoverageProvider = container.GetComponent<ICoverageTreeReverseCoverageProvider>();
      if (!reverseCoverageProvider.IsPerTestInfoAvailable())
        return;

      var structureProvider = container.GetComponent<ICoverageTreeStructureProvider>();
      // The node info supplies the kind and short name used to describe the covered entity in the
      // popup.
      var coverageNodeInfo = structureProvider.GetNodeInfo(coverageNodeId);

      var coveringTestsViewer = context.GetComponent<JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer.CoveringTestsViewer>();
      var coveredEntityInfo = GetCoveredEntityInfo(coverageNodeInfo);
      var popupWindowContextSource = context.GetData(UIDataConstants.PopupWindowContextSource);
      var unitTestSessionRepository = context.GetComponent<IUnitTestSessionRepository>();
      var unitTestElementManager = context.GetComponent<IUnitTestElementManager>();
      var shellLocks = context.GetComponent<IShellLocks>();
      // The viewer receives a delegate rather than a list. It supplies its own lifetime and sink,
      // and the tests are collected only when the viewer calls it.
      coveringTestsViewer.ShowCoveringTests(
        coveredEntityInfo,
        documentFileName, documentLineNumber,
        (lt, testsSink) => CollectTestsCoveringNode(
          lt,
          workspace.SynchronizedLifetime, reverseCoverageProvider,
          unitTestSessionRepository, unitTestElementManager,
          coverageNodeId, testsSink, shellLocks),
        null, popupWindowContextSource);
    }

    private static CoveredEntityInfo GetCoveredEntityInfo(CoverageNodeInfo coverageNodeInfo)
    {
      if (coverageNodeInfo.Kind.IsFunction)
      {
        // Own-coverage and anonymous-method nodes get a null name, so a "Method" entry is shown
        // without a name. Other function kinds use their short presentable name.
        string functionName = coverageNodeInfo.Kind == CoverageNodeKind.OwnCoverage || coverageNodeInfo.Kind == CoverageNodeKind.AnonymousMethod
          ? null
          : coverageNodeInfo.ShortPresentableName;
        return new CoveredEntityInfo("Method", functionName, false);
      }

      if (coverageNodeInfo.Kind == CoverageNodeKind.Type)
        return new CoveredEntityInfo("Class", coverageNodeInfo.ShortPresentableName, false);
      // Properties and events are described by their accessors and are the only kinds created with
      // true as the last argument.
      if (coverageNodeInfo.Kind == CoverageNodeKind.Property)
        return new CoveredEntityInfo("Accessors of property", coverageNodeInfo.ShortPresentableName, true);
      if (coverageNodeInfo.Kind == CoverageNodeKind.Event)
        return new CoveredEntityInfo("Accessors of event", coverageNodeInfo.ShortPresentableName, true);
      if (coverageNodeInfo.Kind == CoverageNodeKind.Namespace)
        return new CoveredEntityInfo("Namespace", coverageNodeInfo.ShortPresentableName, false);
      if (coverageNodeInfo.Kind == CoverageNodeKind.Assembly)
        return new CoveredEntityInfo("Assembly", coverageNodeInfo.ShortPresentableName, false);
      if (coverageNodeInfo.Kind == SolutionBasedCoverageNodeKind.Project)
        return new CoveredEntityInfo("Project", coverageNodeInfo.ShortPresentableName, false);
      if (coverageNodeInfo.Kind == SolutionBasedCoverageNodeKind.SolutionFolder)
        return new CoveredEntityInfo("Solution folder", coverageNodeInfo.ShortPresentableName, false);

      // Any other kind yields null, which is passed to the viewer as the covered entity.
      return null;
    }

    private static Task CollectTestsCoveringNode(
      Lifetime lifetime,
      SynchronizedLifetime workspaceLifetime,
      ICoverageTreeReverseCoverageProvider reverseCoverageProvider,
      IUnitTestSessionRepository unitTestSessionRepository,
      IUnitTestElementManager unitTestElementManager,
      CoverageNodeId coverageNodeId,
      ICollection<Pair<IUnitTestElement, IUnitTestSession>> testsSink,
      IShellLocks shellLocks)
    {
      // The work runs free-threaded under the viewer's lifetime, off the caller's thread.
      return shellLocks.Tasks.StartNew(
        lifetime, Scheduling.FreeThreaded,
        () =>
        {
          var results = reverseCoverageProvider.GetTestsCoveringNode(coverageNodeId);
          foreach (var id in results)
          {
            // Each covering test id is resolved one at a time. Ids with no matching element are
            // skipped, so the sink can hold fewer entries than the provider returned.
            var test = unitTestElementManager.GetElementsByPersistentIds(new[] { id.UnitTestPersistentElementId }).FirstOrDefault();
            if (test != null)
              testsSink.Add(Pair.Of(test, unitTestSessionRepository.Get(id.SessionId)));
          }
        });
    }
  }
}
