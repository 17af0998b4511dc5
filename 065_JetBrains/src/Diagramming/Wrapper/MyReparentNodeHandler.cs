/*
 * Allows reparenting on every gesture, but only for nodes whose Tag is an IDiagramGroupNode. A
 * target is valid only when both nodes are non-null, the new parent's Tag is an IDiagramGroupNode
 * and the moved node's Tag is an IDiagramGraphNode, so a moved node passes both checks only if its
 * Tag implements both.
 */
using JetBrains.Application.UI.Diagramming.API;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.Diagramming.Wrapper
{
    public class MyReparentNodeHandler : ReparentNodeHandler
    {
        public override bool IsReparentGesture(IInputModeContext context, INode node)
        {
            return true;
        }
        
        public override bool CanReparent(IInputModeContext context, INode node)
        {
            IDiagramGroupNode diagramGroupNode = node.Tag as IDiagramGroupNode;
            return diagramGroupNode != null;
        }
        
        public override bool IsValidParent(IInputModeContext context, INode node, INode newParent)
        {
            if (node == null || newParent == null)
                return false;
            
            IDiagramGroupNode diagramGroupNode = newParent.Tag as IDiagramGroupNode;
            if (diagramGroupNode == null)
                return false;

            IDiagramGraphNode diagramGraphNode = node.Tag as IDiagramGraphNode;
            if (diagramGraphNode == null)
                return false;

            return true;
        }
    }
}
