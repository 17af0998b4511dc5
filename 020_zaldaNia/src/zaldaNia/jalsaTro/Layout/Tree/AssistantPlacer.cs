/*
 * Lays out a tree node whose children include marked assistants by splitting them into two groups.
 * A strategy's Configure moves every non-assistant child edge onto a temporary 1×1 dummy node,
 * joins the parent to that dummy with a fake edge, and registers the child placer for the dummy.
 * LayoutSubtree then moves the parent's first non-assistant edge, normally the fake one, to the
 * end of its out-edges and lets a LeftRightPlacer arrange the assistants and the dummy subtree.
 * RemoveTemporaryNodes relies on the fake edge Configure stored: it hands the moved edges back to
 * the parent, prefixing their routes with the fake route, and deletes the dummy.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
namespace zaldaNia.jalsaTro.Layout.Tree
{


    /// <summary>
    /// Arranges subtrees of nodes that have so called "assistants".
    /// </summary>
    /// <remarks>
    /// The assistant children of a node are kept at the node, while all other
    /// children are temporarily moved to a dummy node that is laid out with
    /// the <see cref="ChildNodePlacer"/>.
    /// Assistant nodes are marked with a data provider registered under
    /// <see cref="AssistantDpKey"/>.
    /// </remarks>
    public class AssistantPlacer : NodePlacerBase
    {
        /// <summary>
        /// Placer for the non-assistant children once they hang under the dummy node; Configure
        /// registers it for that dummy.
        /// </summary>
        private ISubtreePlacer childPlacer;
        /// <summary>
        /// Arranges the parent's remaining children, meaning the assistants plus the dummy, and
        /// also supplies the connectors and the assistant ordering.
        /// </summary>
        private LeftRightPlacer subTreeLayouter;

        public AssistantPlacer()
            : this(NodePlacerBase.Matrix.Default)
        {
        }

        /// <summary>
        /// Creates a new AssistantPlacer that places the assistant nodes with a
        /// <see cref="LeftRightPlacer"/> and uses a <see cref="BusTreePlacer"/> for
        /// the other children.
        /// </summary>
        public AssistantPlacer(NodePlacerBase.Matrix modificationMatrix)
            : base(modificationMatrix)
        {
            this.subTreeLayouter = new LeftRightPlacer(modificationMatrix);
            // The bus and median root settings below apply only to this default; a placer assigned
            // through ChildNodePlacer keeps its own settings.
            this.childPlacer = new BusTreePlacer(modificationMatrix, NodePlacerBase.ChildAlignment.Center);
            {
                ((BusTreePlacer)childPlacer).CreateBus = true;
                ((BusTreePlacer)childPlacer).RootAlignment = NodePlacerBase.ChildAlignment.Median;
            }
        }

        protected override ConnectorSide GetChildConnectorDirection(Node child)
        {
            // Connector sides come from the delegated LeftRightPlacer instead, so this hook only
            // throws InvalidOperationException.
            throw new InvalidOperationException("Should not be called");
        }

        public override void AssignConnectors(Node localRoot, DoubleDataProvider connectorMap)
        {
            subTreeLayouter.AssignConnectors(localRoot, connectorMap);
        }

        protected virtual SubtreeShape GetNodeShape(Node node)
        {
            // Reads from the shape provider stored by the most recent LayoutSubtree call on a node
            // with children.
            return (SubtreeShape)nodeShapeProvider.Get(node);
        }

        public override ISubtreeLayoutStrategy CreateLayoutStrategy(GenericTreeLayouter layouter, LayoutGraph graph, Node currentRoot)
        {
            // A leaf gets no strategy, so no dummy node is created for it.
            if (currentRoot.OutDegree == 0)
                return null;
            return new SubTreeComputation(this, graph, currentRoot);
        }

        public override double Spacing
        {
            set
            {
                base.Spacing = value;
                // The spacing goes to the base and to the LeftRightPlacer only; the child placer
                // keeps its own.
                subTreeLayouter.Spacing = value;
            }
        }

        public override SubtreeShape LayoutSubtree(IDataAccessor nodeShapeProvider, IDataAccessor subtreeShapeProvider, LayoutGraph graph, Node localRoot, ConnectorSide parentConnectorDirection)
        {
            // A leaf's subtree shape is just its node shape.
            if (localRoot.OutDegree == 0)
                return (SubtreeShape)nodeShapeProvider.Get(localRoot);

            this.nodeShapeProvider = nodeShapeProvider;
            this.subtreeShapeProvider = subtreeShapeProvider;
            this.graph = graph;
            createdChildren = new ObjectList();
            // After Configure, assistants are skipped and the first remaining edge is normally the
            // fake edge to the dummy.
            Edge edge = FindRealChildEdge(graph, localRoot);
            // The source and target stay the same; only the edge's position changes, to after the
            // current last out-edge, so the dummy subtree is handed to the LeftRightPlacer as the
            // last child.
            graph.MoveOutEdge(edge,
                edge.Source, edge.Source.LastOutEdge, RelativePlacement.After,
                edge.Target, (Edge)null, RelativePlacement.Before);
            return subTreeLayouter.LayoutSubtree(nodeShapeProvider, subtreeShapeProvider, graph, localRoot, parentConnectorDirection);
        }

        private static Edge FindRealChildEdge(LayoutGraph graph, Node node)
        {
            IDataAccessor assistantMap = graph.GetDataProvider(AssistantDpKey);
            Edge realChild = node.FirstOutEdge;
            // With no assistant provider the loop stops at once and the first out-edge is
            // returned. Example: edges to assistant X, assistant Y, then dummy D yield the edge to
            // D.
            while (realChild != null && assistantMap != null && assistantMap.GetBool(realChild.Target) == true)
                realChild = realChild.NextOutEdge;
            // If every child is an assistant, this throws InvalidOperationException.
            if (realChild != null)
                return realChild;
            else
                throw new InvalidOperationException("No edge found that is *not* an assistant");
        }

        protected override TransformableShape CreateRootShape(Node localRoot, ConnectorSide parentConnectorDirection)
        {
            // Like GetChildConnectorDirection, this only throws, because LayoutSubtree returns the
            // LeftRightPlacer's shape.
            throw new System.InvalidOperationException("Should not be called");
        }

        /// <summary>
        /// Gets or sets the placer used to arrange the children that are not assistants.
        /// </summary>
        public virtual ISubtreePlacer ChildNodePlacer
        {
            get { return childPlacer; }
            set { childPlacer = value; }
        }

        public override IComparer CreateChildComparer()
        {
            IComparer subTreeComparator = subTreeLayouter.GetChildComparer();
            // Child placers that do not implement IOrderedSubtreePlacer contribute no comparer, so
            // non-assistants then compare as equal.
            IComparer childComparator = childPlacer is IOrderedSubtreePlacer ?
            ((IOrderedSubtreePlacer)childPlacer).GetChildComparer() : null;
            return CreateAssistantComparer(subTreeComparator, childComparator);
        }

        public static IComparer CreateAssistantComparer(IComparer assistantComparator, IComparer childComparator)
        {
            return new AssistantComparer(assistantComparator, childComparator);
        }

        /// <summary>
        /// Key of the graph data provider whose GetBool marks assistant nodes. If no provider is
        /// registered, no node counts as an assistant.
        /// </summary>
        public static readonly object AssistantDpKey = "y.layout.tree.AssistantPlacer.ASSISTANT_DPKEY";

        private sealed class AssistantComparer : IComparer
        {
            public AssistantComparer(IComparer assistantComparator, IComparer childComparator)
            {
                this.assistantComparator = assistantComparator;
                this.childComparator = childComparator;
            }

            private readonly IComparer assistantComparator;

            private readonly IComparer childComparator;

            /// <summary>
            /// Groups assistants before other children, then orders each group with its own
            /// comparer. Example: for assistant A and non-assistant B, Compare(A,B) returns -1 and
            /// Compare(B,A) returns 1. Two assistants use the assistant comparer, two others use
            /// the child comparer, and a missing comparer yields 0.
            /// </summary>
            public int Compare(object o1, object o2)
            {
                Edge first = (Edge)o1;
                Edge second;
                second = (Edge)o2;
                // The provider is looked up on each comparison from the first edge's graph.
                Graph graph = first.Graph;
                IDataAccessor assistantMap = graph.GetDataProvider(
                  AssistantDpKey);
                bool firstIsAssistant = assistantMap != null && assistantMap.GetBool(first.Target);
                bool secondIsAssistant = assistantMap != null && assistantMap.GetBool(second.Target);
                if (firstIsAssistant != secondIsAssistant)
                {
                    if (firstIsAssistant) return -1;
                    else return 1;
                }
                else if (firstIsAssistant)
                {
                    if (assistantComparator != null)
                        return assistantComparator.Compare(o1, o2);
                    else
                        return 0;
                }
                else
                {
                    if (childComparator != null)
                        return childComparator.Compare(o1, o2);
                    else
                        return 0;
                }
            }
        }

        private class SubTreeComputation : ISubtreeLayoutStrategy
        {
            /// <summary>
            /// Registered as the dummy's port assignment in Configure.
            /// </summary>
            internal readonly PortPlacer portAssigner;
            private readonly LayoutGraph graph;
            private readonly Node localRoot;
            /// <summary>
            /// Fake edge from the parent to the dummy. It is set in Configure and needed by
            /// RemoveTemporaryNodes to find the dummy and its route.
            /// </summary>
            private Edge parentToAssistantsEdge;
            private readonly AssistantPlacer placer;

            internal SubTreeComputation(AssistantPlacer placer, LayoutGraph graph, Node localRoot)
            {
                this.placer = placer;
                this.portAssigner = new PortPlacer();
                this.graph = graph;
                this.localRoot = localRoot;
            }

            public virtual void Configure(DoubleDataProvider nodePlacerDataProvider,
                DoubleDataProvider portAssignmentDataProvider, DoubleDataProvider childComparatorProvider)
            {
                Node assistantDummy = graph.CreateNode();
                INodeLayout assistantDummyLayout = graph.GetLayout(assistantDummy);
                // A 1×1 node at the origin only stands in for the moved children, so its own size
                // barely affects the result.
                assistantDummyLayout.SetSize(1, 1);
                assistantDummyLayout.SetLocation(0, 0);
                portAssignmentDataProvider.Set(assistantDummy, this.portAssigner);
                IDataAccessor assistantMap = graph.GetDataProvider(AssistantDpKey);

                // move all children that are not assistants to the dummy
                // do this in comparator order
                Node parentNode = localRoot;
                if (parentNode.OutDegree > 0)
                {
                    Edge targetEdgeAtParent;

                    // sort child edges
                    IComparer oldChildComparator = (IComparer)childComparatorProvider.Get(parentNode);
                    // The parent's comparer is swapped for one that treats every pair as equal, so
                    // later comparisons of the parent's children see them all as equal.
                    childComparatorProvider.Set(parentNode, new NullComparer());

                    EdgeList list;
                    if (oldChildComparator != null)
                    {
                        list = new EdgeList();
                        for (Edge inEdge = parentNode.FirstOutEdge; inEdge != null; inEdge = inEdge.NextOutEdge)
                        {
                            // Only non-assistants are collected; with no provider every child is
                            // collected.
                            if (assistantMap == null || assistantMap.GetBool(inEdge.Target) == false)
                                list.Add(inEdge);
                        }
                        // The edges are moved one by one in the sorted order, which is how the old
                        // comparer's order reaches the dummy.
                        list.Sort(oldChildComparator);
                        EdgeCursor cursor = list.Edges();
                        while (cursor.Ok)
                        {
                            graph.MoveOutEdge(cursor.Edge, assistantDummy, cursor.Edge.Target);
                            cursor.Next();
                        }
                        // At this point the parent holds only assistants, and the fake edge does
                        // not exist yet, so only the assistants are sorted here.
                        parentNode.SortOutEdges(oldChildComparator);
                    }
                    else
                    {
                        for (Edge line = parentNode.FirstOutEdge; line != null; line = targetEdgeAtParent)
                        {
                            // The next edge is saved first, because moving the current edge takes
                            // it out of the parent's edge list.
                            targetEdgeAtParent = line.NextOutEdge;
                            if (assistantMap == null || assistantMap.GetBool(line.Target) == false)
                                graph.MoveOutEdge(line, assistantDummy, line.Target);
                        }
                    }
                }
                // create a "fake edge" because we need to calculate the layout for
                // the fake tree too
                {
                    // The fake edge lets the layouter compute the dummy's subtree like any other
                    // child of the parent.
                    parentToAssistantsEdge = graph.CreateEdge(localRoot, assistantDummy);
                }

                // tell layouter in charge of laying out fake tree to use the child placer
                nodePlacerDataProvider.Set(assistantDummy, this.placer.childPlacer);

            }

            public virtual void RemoveTemporaryNodes()
            {
                Node assistantDummy = parentToAssistantsEdge.Target;
                // Each restored edge starts from the point where the fake edge left the parent.
                Point2D entryPoint = graph.GetSourcePoint(parentToAssistantsEdge);

                // Collect the points of the edge from the parent to the dummy
                // and the dummy's center, they become the first points of
                // every edge from the parent to a moved child

                DoublyLinkedList bends = graph.GetPointList(parentToAssistantsEdge);
                // The dummy's center is appended, so the shared prefix runs from the fake edge's
                // bends to where the bus was attached.
                bends.Add(graph.GetCenter(assistantDummy));

                Edge assistantToChildEdge = assistantDummy.FirstOutEdge;
                while (assistantToChildEdge != null)
                {
                    // The next edge is saved first, because moving the current edge to the parent
                    // unlinks it from the dummy.
                    Edge nextEdge = assistantToChildEdge.NextOutEdge;

                    // move edge back to actual parent
                    graph.MoveOutEdge(assistantToChildEdge, localRoot, assistantToChildEdge.Target);
                    // set "real" points
                    DoublyLinkedList oldBends = new DoublyLinkedList((zaldaNia.jalsaTro.Util.ICollection)bends);
                    // The new list is the shared prefix followed by the edge's own points, so the
                    // route goes from parent through the dummy position to the child.
                    oldBends.AddAll((zaldaNia.jalsaTro.Util.ICollection)graph.GetPointList(assistantToChildEdge));
                    graph.SetPointList(assistantToChildEdge, oldBends);

                    // set source point for edge from parent to child
                    graph.SetSourcePoint(assistantToChildEdge, entryPoint);

                    assistantToChildEdge = nextEdge;
                }

                // The dummy goes only after all its out-edges are back at the parent, so no child
                // edge is lost with it.
                graph.RemoveNode(assistantDummy);
            }

        }

        private sealed class NullComparer : IComparer
        {
            public int Compare(object o1, object o2)
            {
                // Every pair is treated as equal.
                return 0;
            }
        }

    }
}
