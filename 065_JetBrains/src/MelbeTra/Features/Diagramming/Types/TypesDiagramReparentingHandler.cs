/*
 * Turns dragging a type or folder node into a project-folder group on the diagram into a
 * project-model move. CanReparent picks which nodes may be dragged and IsValidParent picks which
 * targets accept them. Reparent updates the diagram first, then checks the project items under a
 * read lock and queues a delayed move through the shared helper.
 */
using System;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Diagramming.Wrapper;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;
using JetBrains.Util.Logging;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  internal class TypesDiagramReparentingHandler : MyReparentNodeHandler
  {
    private readonly MoveToFolderHelper myHelper;

    public TypesDiagramReparentingHandler(MoveToFolderHelper helper)
    {
      myHelper = helper;
    }

    public override void Reparent(IInputModeContext context, INode node, INode newParent)
    {
      base.Reparent(context, node, newParent);
      var projectFolderGroupNode = newParent.Tag as IDiagramGroupNode;
      Assertion.AssertNotNull(projectFolderGroupNode, "projectFolderGroupNode");
      var diagramGraphNode = node.Tag as IDiagramGraphNode;
      Assertion.AssertNotNull(diagramGraphNode, "diagramGraphNode");

      // Project items are resolved inside a read lock. The move is skipped when the item is
      // already in the target folder, when the target is no longer valid, or when the dragged item
      // is itself a project.
      Shell.Instance.Locks.ExecuteOrQueueReadLock("Reparent", () =>
      {
        var currentProjectItem = TypeDependenciesUtil.GetProjectItemFromNode(node);
        var newParentProjectItem = TypeDependenciesUtil.GetProjectItemFromNode(newParent);
        if (currentProjectItem.ParentFolder == newParentProjectItem || !newParentProjectItem.IsValid() || 
          currentProjectItem is IProject)
          return;
        // The actual move runs about 100 ms later on the lock queue, scheduled against the
        // solution's lifetime.
        Shell.Instance.Locks.QueueAt(myHelper.Solution.GetLifetime(), "update graph due to reparenting",
          TimeSpan.FromMilliseconds(100),
          () =>
          {
            var reparentingDataClass = new ReparentingDataClass(diagramGraphNode, projectFolderGroupNode);
            myHelper.DoMoveToFolderAndUpdate(reparentingDataClass);
          });
      });
    }

    public override bool IsValidParent(IInputModeContext context, INode node, INode newParent)
    {
      // The base handler's verdict comes first. The dragged node must then map to a project item,
      // and the target must be a project-folder group whose folder is non-null and valid.
      if (!base.IsValidParent(context, node, newParent))
        return false;
      var graphItem = TypeDependenciesUtil.GetProjectItemFromNode(node);
      if (graphItem == null)
        return false;
      var projectFolderGroupNode = newParent.Tag as ProjectFolderGroupNode;
      if (projectFolderGroupNode != null)
      {
        var projectFolder = projectFolderGroupNode.ProjectFolder;
        if (projectFolder == null || !projectFolder.IsValid())
          return false;
        return true;
      }
      return false;
    }

    public override bool CanReparent(IInputModeContext context, INode node)
    {
      var retVal = false;
      // retVal starts false and is set only at the end of each branch, so if the lambda throws
      // before that point it stays false.
      Logger.CatchIgnore(() =>
      {
        if (node==null)
        {
          retVal = false;
          return;
        }
        // Type nodes may move only while their source file exists and is valid. Folder nodes may
        // move only when their folder is valid and is not a whole project.
        var graphNode = node.Tag as ITypeElementNode;
        if (graphNode != null)
        {
          IPsiSourceFile psiSourceFile = graphNode.GetPsiSourceFile();
          retVal = psiSourceFile != null && psiSourceFile.IsValid();
          return;
        }
        var folderNode = node.Tag as ProjectFolderGroupNode;

        if (folderNode != null)
        {
          retVal = folderNode.ProjectFolder != null && folderNode.ProjectFolder.IsValid() && !(folderNode.ProjectFolder is IProject);
          return;
        }
        retVal = false;
      });

      return retVal;
    }
  }
}
