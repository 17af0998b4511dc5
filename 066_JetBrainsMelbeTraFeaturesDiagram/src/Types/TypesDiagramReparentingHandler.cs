/*
 * Handles drag-reparenting in a types diagram, where dropping a type or folder node on a project
 * folder group moves the project item into that folder. CanReparent decides which nodes may be
 * dragged, and IsValidParent decides which groups accept them. Reparent changes the graph at once,
 * then checks the items under a read lock and queues the real move through the shared
 * MoveToFolderHelper.
 */
using System;
using JetBrains.Application;
using JetBrains.Diagramming.Wrapper;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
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

    /// <summary>
    /// The visual reparent happens first and the project move follows later, so the diagram can
    /// show the new parent before the move has run.
    /// </summary>
    public override void Reparent(IInputModeContext context, INode node, INode newParent)
    {
      base.Reparent(context, node, newParent);
      var groupNode = newParent.Tag as IDiagramGroupNode;
      Assertion.AssertNotNull(groupNode, "projectFolderGroupNode");

      var diagramGraphNode = node.Tag as IDiagramGraphNode;
      Assertion.AssertNotNull(diagramGraphNode, "diagramGraphNode");

      Shell.Instance.Locks.ExecuteOrQueueReadLock("Reparent", () =>
                                                              {
        var projectItemFromNode = TypeDependenciesUtil.GetProjectItemFromNode(node);
        var projectFolder = TypeDependenciesUtil.GetProjectItemFromNode(newParent);
        // Nothing is queued when the item already sits in the target folder, the folder is no
        // longer valid, or the dragged item is a whole project.
        if(projectItemFromNode.ParentFolder == projectFolder || !projectFolder.IsValid() || projectItemFromNode is IProject) return;
        // The move waits 100 ms and is tied to the solution's lifetime, and only then builds the
        // reparenting data and asks the helper to move and update.
        Shell.Instance.Locks.QueueAt(myHelper.Solution.GetLifetime(), "update graph due to reparenting", TimeSpan.FromMilliseconds(100.0), () =>
                                                                                                                                         {
        var reparentingDataClass = new ReparentingDataClass(diagramGraphNode, groupNode);
        myHelper.DoMoveToFolderAndUpdate(reparentingDataClass);
        });
      });
    }

    /// <summary>
    /// The dragged node must map to a project item, and the target must be a ProjectFolderGroupNode
    /// whose folder is non-null and valid; every other target is refused.
    /// </summary>
    public override bool IsValidParent(IInputModeContext context, INode node, INode newParent)
    {
      if (!base.IsValidParent(context, node, newParent)) return false;
      var projectItemFromNode = TypeDependenciesUtil.GetProjectItemFromNode(node);
      if (projectItemFromNode == null) return false;
      var nodeParent = newParent.Tag as ProjectFolderGroupNode;

      if (nodeParent != null)
      {
        var projectFolder = nodeParent.ProjectFolder;
        if (projectFolder == null || !projectFolder.IsValid()) return false;
        return true;
      }
      return false;
    }

    public override bool CanReparent(IInputModeContext context, INode node)
    {
      // The result starts false, so any path that does not assign it reports that the node cannot
      // be dragged.
      bool result = false;
      JetBrains.Util.Logging.Logger.CatchIgnore(() =>
                         {
                           if (node == null)
                           {
                             result = false;
                             return;
                           }
                           // Type nodes are draggable while their source file is valid; folder
                           // nodes are draggable while their folder is valid and is not itself a
                           // project.
                           var diagramNode = node.Tag as ITypeElementNode;
                           if (diagramNode != null)
                           {
                             var psiSourceFile = diagramNode.GetPsiSourceFile();
                             result = psiSourceFile != null && psiSourceFile.IsValid();
                             return;
                           }
                           var folderNode = node.Tag as ProjectFolderGroupNode;
                           if (folderNode != null)
                           {
                             result = folderNode.ProjectFolder != null && folderNode.ProjectFolder.IsValid() && !(folderNode.ProjectFolder is IProject);
                             return;
                           }
                           result = false;
                         });
      return result;
    }
  }
}
