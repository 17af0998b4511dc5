/*
 * Records layout constraints as operation objects and replays them later against a LayoutBuilder.
 * Each Add* method appends one ILayoutOperation to the shared operations list. Methods that take a
 * node set create a new ItemFilter<INode> (or a NodeListPair holding two), give that same instance
 * to the operation and return it, so the nodes it selects are resolved only when ApplyLayout runs.
 * ApplyLayout creates one builder, calls Apply on each operation in the order the operations were
 * added, then stores the builder in the graph under LayoutBuilderFactory.BuilderKey. Set-based
 * operations resolve their filters through ToNodeList and do nothing when the resulting list is
 * empty.
 */
using System.Collections.Generic;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    public class DeferredLayoutOperations : LayoutBindingBase
    {
        #region Add* methods

        /// <summary>
        /// Every Add* method appends to this list and only ApplyLayout reads it. No entries are
        /// ever removed, so each Add* call adds one more operation that is replayed on every later
        /// ApplyLayout call.
        /// </summary>
        private readonly List<ILayoutOperation> operations = new List<ILayoutOperation>();

        /// <summary>
        /// Records a LinkNodesOperation for the two nodes. Unlike the set-based methods it returns
        /// nothing, and both nodes reach builder.LinkNodes as given, with no filtering or emptiness
        /// check.
        /// </summary>
        public void AddEdgeLength([NotNull] INode node1, [NotNull] INode node2, double length)
        {
            operations.Add(new LinkNodesOperation(node1, node2, length));
        }
        
        /// <summary>
        /// Returns the same filter instance that the recorded AlignNodesOperation holds, so
        /// whatever the caller sets on it is seen when the operation runs. minDistance and
        /// maxDistance are passed to builder.AlignNodes unchanged.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> AddSpacedNodes(double minDistance, double maxDistance)
        {
            var nodes = new ItemFilter<INode>();
            operations.Add(new AlignNodesOperation(nodes, minDistance, maxDistance));
            return nodes;
        }
        
        /// <summary>
        /// The four distances keep this argument order all the way to builder.ArrangeGrid,
        /// orthogonal pair first and child pair second, even though the operation declares its
        /// fields in the other order.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> AddGridNodes(double minOrthogonalDistance, double maxOrthogonalDistance, double minChildDistance, double maxChildDistance)
        {
            var nodes = new ItemFilter<INode>();
            operations.Add(new ArrangeGridOperation(nodes, minOrthogonalDistance, maxOrthogonalDistance, minChildDistance, maxChildDistance));
            return nodes;
        }
        
        /// <summary>
        /// Recorded as a ConnectNodesOperation. Distance and placement reach builder.ConnectNodes
        /// unchanged, and no emptiness check applies because the two nodes are given directly.
        /// </summary>
        public void AddDirectedEdge([NotNull] INode node1, [NotNull] INode node2, double distance, Placement placement)
        {
            operations.Add(new ConnectNodesOperation(node1, node2, distance, placement));
        }
        
        /// <summary>
        /// Recorded as a StackNodesOperation carrying only the placement. The nodes affected are
        /// those the returned filter yields at layout time.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> AddRadialNodes(Placement placement)
        {
            var nodes = new ItemFilter<INode>();
            operations.Add(new StackNodesOperation(nodes, placement));
            return nodes;
        }
        
        /// <summary>
        /// Both filters of the returned pair go into a single RouteGroupsOperation. That operation
        /// calls the builder only if each filter yields at least one node when the layout is
        /// applied.
        /// </summary>
        [NotNull]
        public NodeListPair AddSplitNodes(Placement placement, double distance)
        {
            var result = new NodeListPair();
            operations.Add(new RouteGroupsOperation(result.LeftNodes, result.RightNodes, placement, distance));
            return result;
        }

        /// <summary>
        /// The offset defaults to 0 and is passed to builder.OffsetNodes as is.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> AddOrderedNodes(Placement placement, double offset = 0)
        {
            var nodes = new ItemFilter<INode>();
            operations.Add(new OffsetNodesOperation(nodes, placement, offset));
            return nodes;
        }
        
		/// <summary>
		/// Recorded as a DistributeNodesOperation. Only the placement is stored next to the
		/// returned filter.
		/// </summary>
		[NotNull]
        public ItemFilter<INode> AddAlignedNodes(Placement placement)
        {
            var nodes = new ItemFilter<INode>();
            operations.Add(new DistributeNodesOperation(nodes, placement));
            return nodes;
        }
        
        /// <summary>
        /// The default distance of -1 acts as a marker. SpaceNodesOperation treats any negative
        /// distance as unset and calls the SpaceNodes overload without a distance, so a value of 0
        /// or more is needed to pass one explicitly.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> AddSortedNodes(Placement placement, double distance = -1)
        {
            var nodes = new ItemFilter<INode>();
            operations.Add(new SpaceNodesOperation(nodes, placement, distance));
            return nodes;
        }
        
        /// <summary>
        /// The balanced flag and the distance are stored unchanged and later forwarded to
        /// builder.BalanceNodes.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> AddBalancedNodes(bool balanced, double distance = 0)
        {
            var nodes = new ItemFilter<INode>();
            operations.Add(new BalanceNodesOperation(nodes, balanced, distance));
            return nodes;
        }
        
        /// <summary>
        /// Recorded as a ShiftNodesOperation. As with the other set-based methods, the nodes
        /// shifted are those the returned filter yields when the layout is applied.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> AddAllNodes(double distance = 0)
        {
            var nodes = new ItemFilter<INode>();
            operations.Add(new ShiftNodesOperation(nodes, distance));
            return nodes;
        }
        #endregion

        /// <summary>
        /// Resolves a filter against the graph being laid out. Every node of graph.AdaptedGraph
        /// goes through list.ApplyExcludes, and the result is copied into a new List&lt;object&gt;,
        /// the form the builder's set methods take. Because it reads the graph at apply time, the
        /// same filter can yield different nodes for different graphs.
        /// </summary>
        private static IList<object> ToNodeList(LayoutGraphAdapter graph, ItemFilter<INode> list)
        {
            return new List<object>(list.ApplyExcludes(graph.AdaptedGraph.GetNodes()));
        }

        #region Class NodeListPair

        /// <summary>
        /// Holds the two filters that AddSplitNodes returns. Both are created with the pair and are
        /// readonly, so the caller and RouteGroupsOperation share the same two instances.
        /// </summary>
        public class NodeListPair
        {
            [NotNull]
            public ItemFilter<INode> LeftNodes
            {
                get
                {
                    return leftNodes;
                }
            }
            [NotNull]
            public ItemFilter<INode> RightNodes
            {
                get
                {
                    return rightNodes;
                }
            }

            private readonly ItemFilter<INode> leftNodes = new ItemFilter<INode>();
            private readonly ItemFilter<INode> rightNodes = new ItemFilter<INode>();
        }
        #endregion
        /// <summary>
        /// With no recorded operations this returns before any builder is created, so this call
        /// stores nothing under BuilderKey.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter graph, ArchiveScope scope, GraphLayoutData layoutData)
        {
            if (operations.Count == 0)
            {
                return;
            }
            // If the scope is itself a LayoutBuilderFactory, it supplies the factory. Any other
            // scope, including null, falls back to a new factory.
            LayoutBuilderFactory factory = (scope as LayoutBuilderFactory ?? new LayoutBuilderFactory());
            LayoutBuilder builder = factory.CreateBuilder(null);

            // Operations run in the order their Add* methods were called, and all of them work on
            // the same builder.
            foreach (var operation in operations)
            {
                operation.Apply(graph, builder);
            }

            // The builder is stored only after every operation has been applied to it.
            ApplySettings(graph, LayoutBuilderFactory.BuilderKey, builder);
        }

        #region helper classes
        /// <summary>
        /// One recorded step. Apply receives the graph so that set-based steps can resolve their
        /// filters; the two node-pair steps ignore it.
        /// </summary>
        private interface ILayoutOperation
        {
            void Apply(LayoutGraphAdapter graph, LayoutBuilder builder);
        }

        private sealed class AlignNodesOperation : ILayoutOperation
        {
            private readonly ItemFilter<INode> nodes;
            private readonly double minDistance;
            private readonly double maxDistance;
            public AlignNodesOperation(ItemFilter<INode> nodes, double minDistance, double maxDistance)
            {
                this.nodes = nodes;
                this.minDistance = minDistance;
                this.maxDistance = maxDistance;
            }

            public void Apply(LayoutGraphAdapter graph, LayoutBuilder builder)
            {
                var nodeList = ToNodeList(graph, nodes);
                // An empty selection skips the builder call entirely, so builder.AlignNodes never
                // receives an empty list. Every other set-based operation below follows the same
                // rule.
                if (nodeList.Count == 0)
                {
                    return;
                }
                builder.AlignNodes(nodeList, minDistance, maxDistance);
            }
        }

        private sealed class ArrangeGridOperation : ILayoutOperation
        {
            private readonly ItemFilter<INode> nodes;
            private readonly double minChildDistance;
            private readonly double maxChildDistance;
            private readonly double minOrthogonalDistance;
            private readonly double maxOrthogonalDistance;
            public ArrangeGridOperation(ItemFilter<INode> nodes, double minOrthogonalDistance, double maxOrthogonalDistance, double minChildDistance, double maxChildDistance)
            {
                this.nodes = nodes;
                this.minChildDistance = minChildDistance;
                this.maxChildDistance = maxChildDistance;
                this.minOrthogonalDistance = minOrthogonalDistance;
                this.maxOrthogonalDistance = maxOrthogonalDistance;
            }

            public void Apply(LayoutGraphAdapter graph, LayoutBuilder builder)
            {
                var nodeList = ToNodeList(graph, nodes);
                if (nodeList.Count == 0)
                {
                    return;
                }
                builder.ArrangeGrid(nodeList, minOrthogonalDistance, maxOrthogonalDistance, minChildDistance, maxChildDistance);
            }
        }

        private sealed class ConnectNodesOperation : ILayoutOperation
        {
            private readonly INode firstNode;
            private readonly INode secondNode;
            private readonly double distance;
            private readonly Placement placement;
            public ConnectNodesOperation(INode firstNode, INode secondNode, double distance, Placement placement)
            {
                this.firstNode = firstNode;
                this.secondNode = secondNode;
                this.distance = distance;
                this.placement = placement;
            }

            /// <summary>
            /// The graph argument is unused here because both nodes were fixed when the operation
            /// was recorded.
            /// </summary>
            public void Apply(LayoutGraphAdapter graph, LayoutBuilder builder)
            {
                builder.ConnectNodes(firstNode, secondNode, distance, placement);
            }
        }

        private sealed class LinkNodesOperation : ILayoutOperation
        {
            private readonly INode firstNode;
            private readonly INode secondNode;
            private readonly double length;
            public LinkNodesOperation(INode firstNode, INode secondNode, double length)
            {
                this.firstNode = firstNode;
                this.secondNode = secondNode;
                this.length = length;
            }

            public void Apply(LayoutGraphAdapter graph, LayoutBuilder builder)
            {
                builder.LinkNodes(firstNode, secondNode, length);
            }
        }

        private sealed class StackNodesOperation : ILayoutOperation
        {
            private readonly ItemFilter<INode> nodes;
            private readonly Placement placement;
            public StackNodesOperation(ItemFilter<INode> nodes, Placement placement)
            {
                this.nodes = nodes;
                this.placement = placement;
            }

            public void Apply(LayoutGraphAdapter graph, LayoutBuilder builder)
            {
                var nodeList = ToNodeList(graph, nodes);
                if (nodeList.Count == 0)
                {
                    return;
                }
                builder.StackNodes(nodeList, placement);
            }
        }

        private sealed class RouteGroupsOperation : ILayoutOperation
        {
            private readonly ItemFilter<INode> leftNodes;
            private readonly ItemFilter<INode> rightNodes;
            private readonly Placement placement;
            private readonly double distance;

            public RouteGroupsOperation(ItemFilter<INode> leftNodes, ItemFilter<INode> rightNodes, Placement placement, double distance)
            {
                this.leftNodes = leftNodes;
                this.rightNodes = rightNodes;
                this.placement = placement;
                this.distance = distance;
            }

            public void Apply(LayoutGraphAdapter graph, LayoutBuilder builder)
            {
                var nodeList = ToNodeList(graph, leftNodes);
                var otherList = ToNodeList(graph, rightNodes);
                // Both lists are resolved before either is checked, and the builder is called only
                // when both are non-empty. For example, 3 left nodes and 0 right nodes produce no
                // call.
                if (nodeList.Count == 0)
                {
                    return;
                }
                if (otherList.Count == 0)
                {
                    return;
                }
                builder.RouteGroups(nodeList, otherList, placement, distance);
            }                   
        }

        private sealed class OffsetNodesOperation : ILayoutOperation
        {
            private readonly ItemFilter<INode> nodes;
            private readonly Placement placement;
            private readonly double offset;

            public OffsetNodesOperation(ItemFilter<INode> nodes, Placement placement, double offset)
            {
                this.nodes = nodes;
                this.placement = placement;
                this.offset = offset;
            }

            public void Apply(LayoutGraphAdapter graph, LayoutBuilder builder)
            {
                var nodeList = ToNodeList(graph, nodes);
                if (nodeList.Count == 0)
                {
                    return;
                }
                builder.OffsetNodes(nodeList, placement, offset);
            }
        }

        private sealed class DistributeNodesOperation : ILayoutOperation
        {
            private readonly ItemFilter<INode> nodes;
            private readonly Placement placement;
            public DistributeNodesOperation(ItemFilter<INode> nodes, Placement placement)
            {
                this.nodes = nodes;
                this.placement = placement;
            }

            public void Apply(LayoutGraphAdapter graph, LayoutBuilder builder)
            {
                var nodeList = ToNodeList(graph, nodes);
                if (nodeList.Count == 0)
                {
                    return;
                }
                builder.DistributeNodes(nodeList, placement);
            }
        }

        private sealed class SpaceNodesOperation : ILayoutOperation
        {
            private readonly ItemFilter<INode> nodes;
            private readonly Placement placement;
            private readonly double distance;
            public SpaceNodesOperation(ItemFilter<INode> nodes, Placement placement, double distance)
            {
                this.nodes = nodes;
                this.placement = placement;
                this.distance = distance;
            }

            public void Apply(LayoutGraphAdapter graph, LayoutBuilder builder)
            {
                var nodeList = ToNodeList(graph, nodes);
                if (nodeList.Count == 0)
                {
                    return;
                }
                // A negative distance selects the overload without a distance, as with the default
                // of -1 from AddSortedNodes. A distance of 0 is passed explicitly.
                if (distance < 0)
                    builder.SpaceNodes(nodeList, placement);
                else
                    builder.SpaceNodes(nodeList, placement, distance);
            }
        }

        private sealed class BalanceNodesOperation : ILayoutOperation
        {
            private readonly ItemFilter<INode> nodes;
            private readonly bool balanced;
            private readonly double distance;
            public BalanceNodesOperation(ItemFilter<INode> nodes, bool balanced, double distance)
            {
                this.nodes = nodes;
                this.balanced = balanced;
                this.distance = distance;
            }

            public void Apply(LayoutGraphAdapter graph, LayoutBuilder builder)
            {
                var nodeList = ToNodeList(graph, nodes);
                if (nodeList.Count == 0)
                {
                    return;
                }
                builder.BalanceNodes(nodeList, balanced, distance);
            }
        }

        private sealed class ShiftNodesOperation : ILayoutOperation
        {
            private readonly ItemFilter<INode> nodes;
            private readonly double distance;
            public ShiftNodesOperation(ItemFilter<INode> nodes, double distance)
            {
                this.nodes = nodes;
                this.distance = distance;
            }

            public void Apply(LayoutGraphAdapter graph, LayoutBuilder builder)
            {
                var nodeList = ToNodeList(graph, nodes);
                if (nodeList.Count == 0)
                {
                    return;
                }
                builder.ShiftNodes(nodeList, distance);
            }
        }
        #endregion
    }
}
