using System.Windows;
using System.Windows.Controls;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Provides access to a node in a master graph. The node is not necessarily part of a folder state.
    /// </summary>
    public struct FoldedNode
    {
        internal readonly INode Node;
        internal readonly bool IsCollapsed;

        internal FoldedNode(INode A_0, bool A_1)
        {
            this.Node = A_0;
            this.IsCollapsed = A_1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.UI.Model.FoldedNode" />
        /// </summary>
        /// <param name="masterNode">The master node for which the instance is created.</param>
        public FoldedNode(INode masterNode)
            : this(masterNode, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.UI.Model.FoldedNode" />.
        /// </summary>
        /// <param name="foldedGraph">The folded graph the local node belongs to.</param>
        /// <param name="localNode">The local node for which the instance is created.
        /// The corresponding node in the master graph can be retrieved from this node.</param>
        public FoldedNode(IFoldingView foldedGraph, INode localNode)
        {
            this.Node = foldedGraph.FindOwnedItem(localNode);
            this.IsCollapsed = true;
        }

        /// <summary>
        /// Gets the corresponding node in the master graph.
        /// </summary>
        /// <value>
        /// The corresponding node.
        /// </value>
        public INode MasterNode
        {
            get
            {
                return this.Node;
            }
        }

        /// <summary>
        /// Indicates whether the node is collapsed.
        /// </summary>
        /// <value><c>true</c> if this instance is collapsed; otherwise, <c>false</c>.</value>
        internal bool Collapsed
        {
            get
            {
                return this.IsCollapsed;
            }
        }
    }
}
