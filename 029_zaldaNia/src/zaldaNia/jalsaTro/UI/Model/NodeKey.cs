/*
 * Two small value types each pair a master graph item with a flag, built either straight from a
 * master item or by resolving a view-local item through a folding view's FindMasterItem.
 */
using System.Windows;

namespace zaldaNia.jalsaTro.UI.Model {
    public struct NodeKey {
        internal readonly INode node;
        internal readonly bool isCollapsed;

        internal NodeKey(INode node, bool isCollapsed) {
            this.node = node;
            this.isCollapsed = isCollapsed;
        }

        public NodeKey(INode masterNode) : this(masterNode, true) {
        }

        /// <summary>
        /// Resolves the local node to its master item; the flag is set true whatever the node's
        /// state in the view.
        /// </summary>
        public NodeKey(IFoldingView foldedGraph, INode localNode) {
            this.node = foldedGraph.FindMasterItem<INode>(localNode);
            this.isCollapsed = true;
        }

        public INode MasterNode {
            get {
                return this.node;
            }
        }

        internal bool Collapsed {
            get {
                return this.isCollapsed;
            }
        }
    }

    public struct EdgePortState {
        internal readonly IPort port;
        internal readonly bool isAtDummy;

        internal EdgePortState(IPort port, bool isAtDummy) {
            this.port = port;
            this.isAtDummy = isAtDummy;
        }

        public EdgePortState(IPort masterPort) : this(masterPort, true) {
        }

        public EdgePortState(IFoldingView foldedGraph, IPort localPort) {
            this.port = foldedGraph.FindMasterItem<IPort>(localPort);
            // True when the port's owner is not expanded in the view; the owner must be an INode
            // or the cast throws.
            this.isAtDummy = !foldedGraph.IsExpanded((INode)localPort.Owner);
        }

        public IPort MasterPort {
            get {
                return this.port;
            }
        }

        public bool AtDummy {
            get {
                return this.isAtDummy;
            }
        }
    }
}
