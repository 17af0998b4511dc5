/*
 * Two read-only value types each pair a master graph element with a flag: a node with whether it
 * is collapsed, a port with whether it sits at a dummy. Either can be built from a master
 * directly, with the flag defaulting to true, or from a FoldedGraph and a local element, whose
 * master GetMaster resolves.
 */
namespace zaldaNia.jalsaTro.UI.Model {
    public struct FoldedNode {
        internal readonly INode masterNodeValue;
        internal readonly bool isCollapsed;
        internal FoldedNode(INode masterNode, bool collapsed) {
            masterNodeValue = masterNode;
            isCollapsed = collapsed;
        }
        public FoldedNode(INode masterNode) : this(masterNode, true) {
        }
        /// <summary>
        /// The flag is set to true here without asking the graph.
        /// </summary>
        public FoldedNode(FoldedGraph foldedGraph, INode localNode) {
            masterNodeValue = foldedGraph.GetMaster<INode>(localNode);
            isCollapsed = true;
        }
        public INode MasterNode {
            get {
                return masterNodeValue;
            }
        }
        internal bool Collapsed {
            get {
                return isCollapsed;
            }
        }
    }
    public struct FoldedPort {
        internal readonly IPort masterPortValue;
        internal readonly bool isAtDummy;
        internal FoldedPort(IPort masterPort, bool atDummy) {
            masterPortValue = masterPort;
            isAtDummy = atDummy;
        }
        public FoldedPort(IPort masterPort) : this(masterPort, true) {
        }
        public FoldedPort(FoldedGraph foldedGraph, IPort localPort) {
            masterPortValue = foldedGraph.GetMaster<IPort>(localPort);
            // A port counts as at dummy when the graph reports its owner as not expanded; the cast
            // throws InvalidCastException if the owner is not an INode.
            isAtDummy = !foldedGraph.IsExpanded((INode)localPort.Owner);
        }
        public IPort MasterPort {
            get {
                return masterPortValue;
            }
        }
        public bool AtDummy {
            get {
                return isAtDummy;
            }
        }
    }
}
