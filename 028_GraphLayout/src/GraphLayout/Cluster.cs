using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// A cluster of nodes computed by <see cref="NodeClustering"/>.
    /// </summary>
    public sealed class Cluster
    {
        private ListWrapper<INode> nodes;

        /// <summary>
        /// Only code in this assembly can create a cluster or assign its nodes.
        /// </summary>
        internal Cluster() {
        }

        /// <summary>
        /// Gets the nodes that belong to this cluster.
        /// </summary>
        [NotNull]
        public ListWrapper<INode> Nodes {
            get { return nodes; }
            internal set { nodes = value; }
        }
    }
}
