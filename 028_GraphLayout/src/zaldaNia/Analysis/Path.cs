using System.Collections.Generic;
using GraphCore;
using Graph = zaldaNia.Graph;
using GraphLayout;

namespace zaldaNia.Analysis
{
    /// <summary>
    /// Describes a path inside a graph.
    /// </summary>
    /// <remarks>
    /// This class is immutable.
    /// </remarks>
    public sealed class Path
    {

        internal Path(double length, [NotNull] ListWrapper<IEdge> edges, [NotNull] ListWrapper<Graph.INode> nodes, [NotNull] Graph.INode start, [NotNull] Graph.INode end)
        {
            // Length is set together with the other values and cannot change afterwards, which
            // keeps the object immutable.
            SetLength(length);
            Edges = edges;
            Nodes = nodes;
            StartNode = start;
            EndNode = end;
        }

        private ListWrapper<IEdge> edges;

        /// <summary>
        /// Gets the path object as a sequence of edges from the source node to the target node.
        /// </summary>
        [NotNull]
        public ListWrapper<IEdge> Edges
        {
            get { return edges; }
            private set { edges = value; }
        }

        private ListWrapper<Graph.INode> nodes;

        /// <summary>
        /// Gets the path as a sequence of nodes from the source node to the target node.
        /// </summary>
        [NotNull]
        public ListWrapper<Graph.INode> Nodes
        {
            get { return nodes; }
            private set { nodes = value; }
        }

        private double length;

        /// <summary>
        /// Gets the length of the path.
        /// </summary>
        public double GetLength()
        {
            return length;
        }

        internal void SetLength(double a)
        {
            length = a;
        }

        private Graph.INode startNode;

        /// <summary>
        /// Gets the source node of the path.
        /// </summary>
        [NotNull]
        public Graph.INode StartNode
        {
            get { return startNode; }
            private set { startNode = value; }
        }

        private Graph.INode endNode;

        /// <summary>
        /// Gets the target node of the path.
        /// </summary>
        [NotNull]
        public Graph.INode EndNode
        {
            get { return endNode; }
            private set { endNode = value; }
        }

        /// <summary>
        /// Collects the edges leading to a node by following the edge through which each node was reached.
        /// </summary>
        /// <param name="node">The last node of the path.</param>
        /// <param name="edge_weights">The mapping from each node to the edge through which it was reached.</param>
        /// <returns>The edges ordered from the first node of the path to <paramref name="node"/>.</returns>
        internal static IList<IEdge> BuildEdgePath(Graph.INode node, EdgeBoundMap<Graph.INode, IEdge> edge_weights)
        {
            var a = new List<IEdge>();
            var current = node;
            // Assumes the map has an entry for every node on the walk. A cycle in the map would
            // make the loop run forever.
            var e = edge_weights[current];
            while(e != null)
            {
                a.Add(e);
                // The next node is the other end of the edge, so this works whichever direction
                // the edge points.
                current = (Graph.INode)EdgeEndpoints.GetOpposite(e, (IPortOwner)current);
                e = edge_weights[current];
            }
            // The edges were collected from end to start, so reversing gives the order from start
            // to end.
            a.Reverse();
            return a;
        }

        /// <summary>
        /// Collects the nodes leading to a node by following the edge through which each node was reached.
        /// </summary>
        /// <param name="node">The last node of the path.</param>
        /// <param name="edge_weights">The mapping from each node to the edge through which it was reached.</param>
        /// <returns>The nodes ordered from the first node of the path to <paramref name="node"/>.</returns>
        internal static IList<Graph.INode> BuildNodePath(Graph.INode node, EdgeBoundMap<Graph.INode, IEdge> edge_weights)
        {
            var list = new List<Graph.INode>();
            var current = node;
            var e = edge_weights[current];
            list.Add(node);
            while (e != null)
            {
                current = (Graph.INode)EdgeEndpoints.GetOpposite(e, (IPortOwner)current);
                list.Add(current);
                e = edge_weights[current];
            }
            // The nodes were collected from end to start, so reversing puts the first node of the
            // path first.
            list.Reverse();
            return list;
        }
    }
}
