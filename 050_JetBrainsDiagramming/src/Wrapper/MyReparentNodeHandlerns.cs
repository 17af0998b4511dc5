/*
 * Reparenting rules for the graph control's input, plus a record of a moved node and its new
 * group. Every gesture counts as a reparent gesture, and only nodes tagged with a group node may
 * be reparented. A target parent is valid only when it is tagged with a group node and the moved
 * node is tagged with a graph node.
 */
using JetBrains.UI.Diagramming.API;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;

using zaldaNia.Support;
namespace JetBrains.Diagramming.Wrapper
{
  public class MyReparentNodeHandler : ReparentInputMode
  {
    public override bool IsReparentGesture(IInputModeContext context, INode node)
    {
      return true;
    }

    public override bool CanReparent(IInputModeContext context, INode node)
    {
      return node.Tag is IDiagramGroupNode;
    }

    public override bool IsValidParent(IInputModeContext context, INode node, INode newParent)
    {
      if (node == null || newParent == null)
        return false;

      var parentGroup = newParent.Tag as IDiagramGroupNode;
      if (parentGroup == null)
        return false;

      var childNode = node.Tag as IDiagramGraphNode;
      if (childNode == null)
        return false;

      return true;
    }
  }


  /// <summary>
  /// An immutable pair of the moved node and its new parent group.
  /// </summary>
  public class ReparentingDataClass
  {
    private readonly IDiagramGraphNode myMovedNode;
    private readonly IDiagramGroupNode myNewParentNode;

    public IDiagramGraphNode MovedNode
    {
      get { return myMovedNode; }
    }

    public IDiagramGroupNode NewParentNode
    {
      get { return myNewParentNode; }
    }

    public ReparentingDataClass(IDiagramGraphNode movedNode, IDiagramGroupNode newParentNode)
    {
      myMovedNode = movedNode;
      myNewParentNode = newParentNode;
    }
  }
}
