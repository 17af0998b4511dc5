using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// A set of nodes together with its incoming and outgoing edges.
    /// </summary>
    public 
           class ElementSet
    {
        private ListWrapper<INode> nodes;

        private ListWrapper<IEdge> inEdges;

        private ListWrapper<IEdge> outEdges;

        /// <summary>
        /// All three lists are set once here and have only private setters, so a set does not
        /// change after it is built.
        /// </summary>
        internal ElementSet(ListWrapper<INode> nodes, ListWrapper<IEdge> inEdges, ListWrapper<IEdge> outEdges)
        {
            Nodes = nodes;
            InEdges = inEdges;
            OutEdges = outEdges;
        }

        /// <summary>
        /// Gets the nodes of the set.
        /// </summary>
        [NotNull]
        public 
                 ListWrapper<INode> 
            Nodes {
             get {
                return nodes;
            }
            private set {
                nodes = value;
            }
        }

        /// <summary>
        /// Gets the incoming edges of the set.
        /// </summary>
        [NotNull]
        public 
                 ListWrapper<IEdge> 
            InEdges {
             get {
                return inEdges;
            }
            private set {
                inEdges = value;
            }
        }

        /// <summary>
        /// Gets the outgoing edges of the set.
        /// </summary>
        [NotNull]
        public 
                 ListWrapper<IEdge> 
            OutEdges {
             get {
                return outEdges;
            }
            private set {
                outEdges = value;
            }
        }
    }
}
