/*
 * Holds a master node and a collapsed flag as an immutable value. The public constructors always
 * set the flag to true, either taking the master directly or looking it up from a local node of a
 * folded graph.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
    using zaldaNia.Graph;
    using System.Windows;

    public struct FoldedNode
    {
        internal readonly INode master;
        internal readonly bool isCollapsed;

        internal FoldedNode(INode master, bool isCollapsed)
        {
            this.master = master;
            this.isCollapsed = isCollapsed;
        }

        /// <summary>
        /// Chains to the internal constructor, so nodes built outside the assembly always count as
        /// collapsed.
        /// </summary>
        public FoldedNode(INode masterNode) : this(masterNode, true)
        {
        }

        public FoldedNode(IFoldedGraph foldedGraph, INode localNode)
        {
            // The local node is mapped to its master, but the collapsed flag does not depend on
            // that node's state.
            this.master = foldedGraph.GetMaster<INode>(localNode);
            this.isCollapsed = true;
        }

        public INode MasterNode
        {
            get
            {
                return this.master;
            }
        }

        internal bool Collapsed
        {
            get
            {
                return this.isCollapsed;
            }
        }
    }
}
