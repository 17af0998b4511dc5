/*
 * Pairs a master-graph node with a folded flag, so a node can be referred to apart from any folded
 * view; the view-based constructor first maps a local node to its master.
 */
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
    public struct FoldedNodeReference
    {
        internal readonly INode Node;

        internal readonly bool Folded;

        internal FoldedNodeReference(INode node, bool folded)
        {
            this.Node = node;
            this.Folded = folded;
        }

        /// <summary>
        /// Both public constructors set the flag to true; only the internal constructor can store
        /// false.
        /// </summary>
        public FoldedNodeReference(INode masterNode) : this(masterNode, true)
        {
        }

        public FoldedNodeReference(FoldedGraph foldedGraph, INode localNode)
        {
            this.Node = foldedGraph.GetMasterItem<INode>(localNode);
            this.Folded = true;
        }

        public INode MasterNode
        {
            get
            {
                return this.Node;
            }
        }

        internal bool Collapsed
        {
            get
            {
                return this.Folded;
            }
        }
    }
}
