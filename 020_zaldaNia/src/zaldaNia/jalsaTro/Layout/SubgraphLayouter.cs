using System;
using Algorithms = zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
    // Applies a layout algorithm to a subgraph.
    public class SubgraphLayouter : CoreDelegatingLayouter
    {
        internal Object subgraphNodesKey;
        internal Algorithms.EdgeList edgeStack;
        internal Algorithms.NodeList nodeStack;

        // Initializes a new instance of the <see cref="SubgraphLayouter"/> class.
        /// <param name="coreLayouter">the layouter to be wrapped</param>
        public SubgraphLayouter(ILayoutStage coreLayouter)
            : this()
        {
            CoreLayouter = coreLayouter;
        }
        
        // Initializes a new instance of the <see cref="SubgraphLayouter"/> class.
        public SubgraphLayouter()
        {
            subgraphNodesKey = LayouterKeys.SelectedNodesDpKey;
            edgeStack = new Algorithms.EdgeList();
            nodeStack = new Algorithms.NodeList();
        }

        // Gets or sets the data provider key that selects the subgraph to be layouted.
         public virtual Object SubgraphNodesDpKey
         {
            get { return subgraphNodesKey; }
            set
            {
                // A null key is rejected, because HideUnselected looks up the data provider with
                // it.
                if (value == null)
                {
                    throw new ArgumentException("null");
                }
                this.subgraphNodesKey = value;
            }
        }


        // Runs the core layouter on the selected subgraph only.
        public override void PerformLayout(LayoutGraph graph)
        {
            if (CoreLayouter != null)
            {
                // Hiding and restoring must wrap the core layout so the rest of the graph comes
                // back unchanged.
                HideUnselected(graph);
                ApplyCoreLayout(graph);
                RestoreHidden(graph);
            }
        }

        // Returns whether the core layouter can handle the selected subgraph.
        public override bool CanLayout(LayoutGraph graph)
        {
            if (CoreLayouter != null)
            {
                // The graph is changed for a moment so the check sees only the selected subgraph,
                // and then restored.
                HideUnselected(graph);
                bool result = CoreLayouter.CanLayout(graph);
                RestoreHidden(graph);
                return result;
            }
            else
                return true;
        }

        // utility methods

        private void HideUnselected(Algorithms.Graph graph) {
            Algorithms.IDataAccessor tag = graph.GetDataProvider(SubgraphNodesDpKey);
            // Without a provider under the key nothing is hidden, and the whole graph is laid out.
            if (tag != null)
            {
                for (Algorithms.IEdgeCursor eIt = graph.GetEdgeCursor(); eIt.Ok; eIt.Next())
                {
                    Algorithms.Edge adjEdge = eIt.Edge;

                    // An edge is hidden unless both its endpoints are selected, before its nodes
                    // are hidden, and it goes on its own stack.
                    if (!(tag.GetBool(adjEdge.Source) && tag.GetBool(adjEdge.Target)))
                    {
                        edgeStack.Push(adjEdge);
                        graph.Hide(adjEdge);
                    }
                }

                for (Algorithms.INodeCursor it = graph.GetNodeCursor(); it.Ok; it.Next())
                {
                    if (!tag.GetBool(it.Node))
                    {
                        nodeStack.Push(it.Node);
                        graph.Hide(it.Node);
                    }
                }
            }
        }

        private void RestoreHidden(Algorithms.Graph graph)
        {
            // Nodes are unhidden before edges so every restored edge finds its endpoints present.
            // The stacks empty in reverse order of hiding.
            for (; !nodeStack.Empty; )
            {
                graph.Unhide(nodeStack.PopNode());
            }
            for (; !edgeStack.Empty; )
            {
                graph.Unhide(edgeStack.PopEdge());
            }
        }
    }
}
