/*
 * Holds a moved graph node and the group node that becomes its new parent; both are fixed in the
 * constructor without null checks and exposed through read-only getters.
 */
using JetBrains.Application.UI.Diagramming.API;

namespace JetBrains.Diagramming.Wrapper
{
    public class ReparentingDataClass
    {
        private readonly IDiagramGraphNode myMovedNode;
        private readonly IDiagramGroupNode myNewParentNode;
        
        public ReparentingDataClass(IDiagramGraphNode movedNode, IDiagramGroupNode newParentNode)
        {
            myMovedNode = movedNode;
            myNewParentNode = newParentNode;
        }

        public IDiagramGraphNode MovedNode
        {
            get { return myMovedNode; }
        }

        public IDiagramGroupNode NewParentNode
        {
            get { return myNewParentNode; }
        }
    }
}
