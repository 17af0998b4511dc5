using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Model
{
    #pragma warning disable 1591
    /// <summary>
    /// Provides extension methods for working with grouped graphs.
    /// </summary>
    public static class GroupNodeExtensions
    {
    /// <summary>
        /// Creates a new group node at the top level of the hierarchy.
        /// </summary>
        [NotNull]
        public static INode CreateGroupNode([NotNull] this IGroupingSupport groupedGraph) {
            // Creating at the hierarchy root makes a top-level group node; the overload it calls
            // places it at the origin with the default group size.
            return groupedGraph.CreateGroupNode(groupedGraph.Hierarchy.Root);
        }

        /// <summary>
        /// Resizes the given group node to fit its content.
        /// </summary>
        /// <remarks>
        /// This will set the layout to a new value depending on the size of the children. 
        /// </remarks>
        /// <param name="groupedGraph">The grouped graph.</param>
        /// <param name="groupNode">The group node.</param>
        public static void UpdateGroupNodeBounds([NotNull] this IGroupingSupport groupedGraph, [NotNull] INode groupNode) {
            // GetGroupBounds alone is used here, so the group can also shrink to fit its children.
            // The result is passed through ClampBounds before it is applied.
            RectD layout = GraphExtensions.ClampBounds(groupNode, groupedGraph.Hierarchy.GetGroupBounds(groupNode));
            groupedGraph.Graph.SetBounds(groupNode, layout);
        }

        internal static IDisposable SuspendAutoAdjust([CanBeNull] this IGroupingSupport groupedGraph) {
            // A null graph or one with auto-adjust already off has nothing to restore, so the
            // shared no-op scope is returned and disposing it changes nothing.
            if (groupedGraph != null && groupedGraph.AutoAdjustGroupNodeBounds) {
                return new GroupNodeExtensions.AutoAdjustSuspension(groupedGraph);
            }
            return GroupNodeExtensions.EmptyScope.Empty;
        }

        /// <summary>
        /// Resizes the given group node to fit its content.
        /// </summary>
        /// <remarks>
        /// This will set the layout to a new value depending on the size of the children. 
        /// </remarks>
        /// <param name="groupedGraph">The grouped graph.</param>
        /// <param name="groupNode">The group node.</param>
        /// <param name="ancestors">Determines whether also the ancestor nodes of <paramref name="groupNode"/> should be fully enclosed or not.</param>
        public static void UpdateGroupBounds([NotNull] this IGroupingSupport groupedGraph, [NotNull] INode groupNode, bool ancestors) {
            var nodeHierarchy = groupedGraph.Hierarchy;
            // The root has no layout of its own, and GetGroupBounds throws for it, so it is
            // skipped.
            if (nodeHierarchy.Root == groupNode) {
                return;
            }
            var node = groupNode;
            do {
                var childrenBounds = nodeHierarchy.GetGroupBounds(node);
                var layout = node.Layout.ToRectD();

                // The rectangle sum is a union, so this path only ever grows a group and never
                // shrinks it. For example, a layout of (0,0,100,100) with children at
                // (50,50,100,100) becomes (0,0,150,150).
                var newLayout = layout + childrenBounds;
                if (newLayout != layout) {
                    groupedGraph.Graph.SetBounds(node, newLayout);
                } else {
                    // If this node already enclosed its children, its bounds did not change, so
                    // its ancestors need no growth either and the walk up stops early.
                    break;
                }

                if (!ancestors) {
                    break;
                }
                // The loop ends once the parent is the root, so the root itself is never resized.
                node = nodeHierarchy.GetParent(node);
            } while (node != nodeHierarchy.Root);
        }

        /// <summary>
        /// Iterates through all group nodes in the given graph and fits their bounds to their children.
        /// </summary>
        public static void UpdateAllGroupBounds([NotNull] this IGroupingSupport groupedGraph) {
            var hierarchy = groupedGraph.Hierarchy;
            // Bottom-up order puts every child before its parent. Nested groups therefore grow
            // first, and their parents then measure the enlarged bounds.
            foreach (var node in hierarchy.GetDescendantsBottomUp(hierarchy.Root)) {
                // Leaves and empty groups have no child bounds to fit, so they are skipped.
                if (hierarchy.GetChildCount(node) <= 0) {
                    continue;
                }
                groupedGraph.UpdateGroupBounds(node, false);
            }
        }

        /// <summary>
        /// Iterates through all group nodes in the given graph and fits their bounds to their children.
        /// The change in size and position of the group node are recorded as an undoable edit for the
        /// given <paramref name="context"/>.
        /// </summary>
        public static void UpdateAllGroupBounds([NotNull] this IGroupingSupport groupedGraph, [NotNull] IInputModeContext context) {
            var hierarchy = groupedGraph.Hierarchy;
            // All group resizes in this pass share one undo unit, so a single undo reverts the
            // whole fit.
            using (var transaction = groupedGraph.Graph.CreateUndoUnit(ResourceStrings.GetString("EnlargeGroupNodes.UndoName"), ResourceStrings.GetString("EnlargeGroupNodes.RedoName"))) {
                foreach (var node in hierarchy.GetDescendantsBottomUp(hierarchy.Root)) {
                    if (hierarchy.GetChildCount(node) <= 0) {
                        continue;
                    }
                    AdjustGroupNodeBounds(groupedGraph, context, node);
                }
            }
        }

        /// <summary>
        /// The group's own resize and any growth of its ancestors share one undo unit.
        /// </summary>
        internal static void SetGroupBoundsWithUndo([NotNull] this IGraph gp, [NotNull] IInputModeContext context, [NotNull] INode groupNode, RectD layout) {
            using (var transaction = gp.CreateUndoUnit(ResourceStrings.GetString("EnlargeGroupNodes.UndoName"),
                ResourceStrings.GetString("EnlargeGroupNodes.RedoName"))) {
                var ggraph = context.GetGroupedGraph();
                // The new bounds are applied before the parent is adjusted, so the parent measures
                // the group at its new size. The resize gesture is only finished afterwards, by
                // Commit.
                var preparedLayoutChange = new GroupNodeExtensions.GroupResizeUnit(gp, groupNode, context).SetNewBounds(layout);
                if (ggraph != null) {
                    var parent = ggraph.Hierarchy.GetParent(groupNode);
                    // A root parent is not a real group and GetGroupBounds would throw for it, so
                    // it is not adjusted.
                    if (parent != ggraph.Hierarchy.Root) {
                        AdjustGroupNodeBounds(ggraph, context, parent);
                    }
                }
                preparedLayoutChange.Commit();
            }
        }

        /// <summary>
        /// Resizes the given group node to fit its content.
        /// </summary>
        public static void UpdateGroupBounds([NotNull] this IGroupingSupport groupedGraph, [NotNull] IInputModeContext context, [NotNull] INode node, bool ancestors) {
            var hierarchy = groupedGraph.Hierarchy;
            if (node == hierarchy.Root) {
                return;
            }
            using (groupedGraph.Graph.CreateUndoUnit(ResourceStrings.GetString("EnlargeGroupNodes.UndoName"), ResourceStrings.GetString("EnlargeGroupNodes.RedoName"))) {
                // The first node is always adjusted. Ancestors are adjusted only when asked, and
                // the walk stops below the root.
                do {
                    AdjustGroupNodeBounds(groupedGraph, context, node);
                    node = hierarchy.GetParent(node);
                } while (ancestors && node != hierarchy.Root);
            }
        }

        ///<summary>
        /// Resizes the given group node to fit its content.
        ///</summary>
        ///<remarks>
        /// This will set the layout to a new value depending on the size of the children.
        ///</remarks>
        ///<param name="groupedGraph">The grouped graph.</param>
        ///<param name="context">The input mode context.</param>
        ///<param name="node">The group node.</param>
        private static bool AdjustGroupNodeBounds([NotNull] IGroupingSupport groupedGraph, [NotNull] IInputModeContext context, [NotNull] INode node) {
            RectD oldLayout = node.Layout.ToRectD();
            // Taking the union with the old layout means the group only grows to enclose its
            // children; it never shrinks. An empty child bounds adds nothing, so the node keeps
            // its old layout.
            RectD newLayout = GraphExtensions.ClampBounds(node, groupedGraph.Hierarchy.GetGroupBounds(node) + oldLayout);
            // Only real changes are recorded, so a node that already fits leaves no resize step in
            // the undo history.
            if (newLayout != oldLayout) {
                new GroupNodeExtensions.GroupResizeUnit(groupedGraph.Graph, node, context).SetNewBounds(newLayout).Commit();
                return true;
            }
            return false;
        }

        ///<summary>
        /// Calculate the combined bounds of the given group node's children.
        ///</summary>
        ///<param name="nodeHierarchy">The hierarchy the given group node is a member of.</param>
        ///<param name="groupNode">The group node.</param>
        ///<returns>
        /// The combined layout of the children of the given node or an <see cref="RectD"/> instance
        /// that returns <code>true</code> for its <see cref="RectD.IsEmpty"/> property.
        ///</returns>
        ///<exception cref="ArgumentException">The node hierarchy does not contain the given group node or the given node is
        /// the root.</exception>
        public static RectD GetGroupBounds([NotNull] this IHierarchy<INode> nodeHierarchy, [NotNull] INode groupNode) {
            // The root and nodes outside the hierarchy are rejected with the same message.
            if (nodeHierarchy.Root == groupNode) {
                throw new ArgumentException("The node is not a regular group node", "groupNode");
            }
            if (!nodeHierarchy.Contains(groupNode)) {
                throw new ArgumentException("The node is not a regular group node", "groupNode");
            }
            if (!nodeHierarchy.IsLeaf(groupNode)) {
                // A bounds calculator registered on the node takes full precedence, and the
                // default insets below are then not applied.
                var boundsCalculator = groupNode.Get<IGroupBoundsCalculator>();
                if (boundsCalculator != null) {
                    return boundsCalculator.CalculateBounds(nodeHierarchy, groupNode);
                }
                var childrenBounds = RectD.Empty;
                // Each child's layout is added to the running union of all child layouts.
                foreach (var node in nodeHierarchy.GetChildren(groupNode)) {
                    childrenBounds += node.Layout.ToRectD();
                }

                childrenBounds = AddInsets(groupNode, childrenBounds);
                return childrenBounds;
            }
            // Leaves get an empty rectangle, which callers treat as "nothing to enclose".
            return RectD.Empty;
        }

        private static RectD AddInsets(INode node, RectD childrenBounds) {
            // Insets are not added to an empty rectangle, so a group without children still yields
            // an empty result rather than a small padded box.
            if (childrenBounds.IsEmpty) {
                return childrenBounds;
            }
            return childrenBounds + GetInsets(node);
        }

        private static InsetsD GetInsets(INode node) {
            IInsetsProvider<INode> style = node.Get<IInsetsProvider<INode>>();
            if (style != null) {
                return style.GetInsets(node);
            } else {
                // Without an insets provider, a padding of 5 is used on every side. For example,
                // children spanning (10,10,20,20) give (5,5,30,30).
                return new InsetsD(5);
            }
        }

        ///<summary>
        /// Returns the default style used for new group nodes.
        ///</summary>
        [NotNull]
        public static INodeStyle GetDefaultGroupNodeStyle([NotNull] this IGroupingSupport groupedGraph) {
            return groupedGraph.GroupNodeDefaults.CloneStyle();
        }

        ///<summary>
        /// Moves all given children into the given parent.
        ///</summary>
        public static void GroupNodes([NotNull] this IGroupingSupport groupedGraph, INode parent, [NotNull] IEnumerable<INode> children) {
            List<INode> nodes = new List<INode>(children);
            var hierarchy = groupedGraph.Hierarchy;
            if (!hierarchy.Contains(parent)) {
                throw new ArgumentException("Parent not in hierarchy.", "parent");
            }

            // The set is used only to test whether a node's parent is also among the nodes being
            // moved.
            zaldaNia.Support.HashSet<INode> set = new zaldaNia.Support.HashSet<INode>(nodes);
            List<INode> toSetParent = new List<INode>(set.Count);
            foreach (INode node in nodes) {
                // A node whose parent is also being moved keeps that parent, so nested selections
                // keep their inner structure and only the topmost nodes are moved into the new
                // parent.
                if (!set.Contains(hierarchy.GetParent(node))) {
                    toSetParent.Add(node);
                }
            }

            // With no node left to move, no undo transaction is opened.
            if (toSetParent.Count < 1) {
                return;
            }

            ITransaction transaction = null;
            IUndoManager undoManager = groupedGraph.Graph.Get<IUndoManager>();
            // A transaction is opened only when both an undo manager is present and auto-adjust is
            // on, so the parent's automatic size changes can be undone together with the moves.
            if (undoManager != null && groupedGraph.AutoAdjustGroupNodeBounds) {
                transaction = undoManager.BeginTransaction<INode>(ResourceStrings.GetString("AdjustGroupNodeSize.UndoName"), ResourceStrings.GetString("AdjustGroupNodeSize.RedoName"), new INode[]{parent});
            }
            try {
                foreach (var child in toSetParent) {
                    groupedGraph.SetParent(child, parent);
                }
            } finally {
                if (transaction != null) {
                    transaction.End();
                }
            }
        }

        ///<summary>
        /// Adds an enclosing group node for all given children.
        ///</summary>
        public static INode GroupNodes(this IGroupingSupport groupedGraph, params INode[] children) {
            return groupedGraph.GroupNodes((IEnumerable<INode>) children);
        }

        /// <summary>
        /// Adds an enclosing group node for all given children.
        /// </summary>
        [NotNull]
        public static INode GroupNodes([NotNull] this IGroupingSupport groupedGraph, [NotNull] IEnumerable<INode> children) {
            List<INode> nodes = new List<INode>(children);
            // An empty selection still yields a new, empty top-level group node.
            if (nodes.Count == 0) {
                return groupedGraph.CreateGroupNode();
            }

            var hierarchy = groupedGraph.Hierarchy;
            INode commonParent = hierarchy.GetNearestCommonAncestor(nodes.GetEnumerator());

            INode result;
            // Auto-adjust is suspended while the group is created and filled. Otherwise each move
            // would resize the common parent around the new group while it still has its default
            // size and position.
            using (groupedGraph.SuspendAutoAdjust()) {
                if (commonParent != hierarchy.Root) {
                    // Place the new group at the center of the common parent.
                    result = groupedGraph.CreateGroupNode(commonParent, RectD.FromCenter(commonParent.Layout.GetCenterPoint(), groupedGraph.GroupNodeDefaults.Size), groupedGraph.GetDefaultGroupNodeStyle(), null);
                } else {
                    // Place the new top level group at the origin.
                    result = groupedGraph.CreateGroupNode(commonParent, new RectD(PointD.Origin, groupedGraph.GroupNodeDefaults.Size), groupedGraph.GetDefaultGroupNodeStyle(), null);
                }

                // Add the nodes to the group.
                groupedGraph.GroupNodes(result, nodes);
            }

            using (groupedGraph.Graph.CreateUndoUnit(ResourceStrings.GetString("AdjustGroupNodeSize.UndoName"), ResourceStrings.GetString("AdjustGroupNodeSize.RedoName"))) {
                // The new group is fitted once, after all children are inside it. This call takes
                // its bounds from the children only, so it can also shrink the group from its
                // default size.
                RectD bounds = hierarchy.GetGroupBounds(result);
                groupedGraph.Graph.SetBounds(result, bounds);

                // Resize all affected groups.
                if (groupedGraph.AutoAdjustGroupNodeBounds && commonParent != hierarchy.Root) {
                    groupedGraph.UpdateGroupBounds(commonParent, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Create a new group node located at the origin.
        /// </summary>
        /// <param name="groupedGraph">The grouped graph model to create the node in.</param>
        /// <param name="parent">The parent for the new node.</param>
        /// <returns>The new node.</returns>
        [NotNull]
        public static INode CreateGroupNode([NotNull] this IGroupingSupport groupedGraph, INode parent) {
            // The new group is created at (0,0) with the default group size.
            SizeD defaultSize = groupedGraph.GroupNodeDefaults.Size;
            return groupedGraph.CreateGroupNode(parent, new RectD(0, 0, defaultSize.Width, defaultSize.Height), groupedGraph.GetDefaultGroupNodeStyle(), null);
        }

        /// <summary>
        /// Create a new node with the default bounds and the default node style.
        /// </summary>
        /// <param name="groupedGraph">The grouped graph model to create the node in.</param>
        /// <param name="parent">The parent for the new node.</param>
        /// <returns>The new node.</returns>
        [NotNull]
        public static INode CreateNode([NotNull] this IGroupingSupport groupedGraph, INode parent) {
            return groupedGraph.CreateNode(parent, GraphExtensions.GetDefaultNodeBounds(groupedGraph.Graph), GraphExtensions.GetDefaultNodeStyle(groupedGraph.Graph), null);
        }

        public static RectD GetDefaultBounds(this IGroupingSupport groupedGraph) {
            return new RectD(PointD.Origin, groupedGraph.GroupNodeDefaults.Size);
        }

        /// <summary>
        /// Create a new node with the default node style.
        /// </summary>
        /// <param name="groupedGraph">The grouped graph model to create the node in.</param>
        /// <param name="parent">The parent for the new node.</param>
        /// <param name="bounds">The bounds for the new node.</param>
        /// <returns>The new node.</returns>
        [NotNull]
        public static INode CreateNode(this IGroupingSupport groupedGraph, INode parent, RectD bounds) {
            return groupedGraph.CreateNode(parent, bounds, GraphExtensions.GetDefaultNodeStyle(groupedGraph.Graph), null);
        }

        /// <summary>
        /// Create a new node with the given bounds and style.
        /// </summary>
        /// <param name="groupedGraph">The grouped graph model to create the node in.</param>
        /// <param name="parent">The parent for the new node.</param>
        /// <param name="bounds">The bounds for the new node.</param>
        /// <param name="nodeStyle">The style instance that will be used for the new node.</param>
        /// <returns>The new node.</returns>
        [NotNull]
        public static INode CreateNode(this IGroupingSupport groupedGraph, INode parent, RectD bounds, [NotNull] INodeStyle nodeStyle) {
            return groupedGraph.CreateNode(parent, bounds, nodeStyle, null);
        }

        /// <summary>
        /// Create a new group node with the given bounds and style.
        /// </summary>
        /// <param name="groupedGraph">The grouped graph model to create the node in.</param>
        /// <param name="parent">The parent for the new node.</param>
        /// <param name="bounds">The bounds for the new node.</param>
        /// <param name="nodeStyle">The style instance that will be used for the new node.</param>
        /// <returns>The new node.</returns>
        [NotNull]
        public static INode CreateGroupNode(this IGroupingSupport groupedGraph, INode parent, RectD bounds, [NotNull] INodeStyle nodeStyle) {
            return groupedGraph.CreateGroupNode(parent, bounds, nodeStyle, null);
        }

        /// <summary>
        /// Create a new node with the given bounds, style and tag.
        /// </summary>
        /// <param name="groupedGraph">The grouped graph model to create the node in.</param>
        /// <param name="parent">The parent for the new node.</param>
        /// <param name="bounds">The bounds for the new node.</param>
        /// <param name="nodeStyle">Specifies the style instance to use for the new node.</param>
        /// <param name="tag">Specifies the  tag instance to use for the new node.</param>
        [NotNull]
        public static INode CreateNode(this IGroupingSupport groupedGraph, INode parent, RectD bounds, [NotNull] INodeStyle nodeStyle, [CanBeNull] object tag) {
            return groupedGraph.CreateNode(parent, bounds, nodeStyle, tag);
        }
        #pragma warning restore 1591

        /// <summary>
        /// Tries to retrieve the grouped graph model for a given input context.
        /// </summary>
        /// <remarks>
        /// The context itself is queried first; if that yields nothing, the graph
        /// of the context is queried for an <see cref="IGroupingSupport"/> instance.
        /// </remarks>
        /// <param name="context">The context used to find the group graph.</param>
        /// <returns>The grouped graph if found; <c>null</c> otherwise.</returns>
        [CanBeNull]
        public static IGroupingSupport GetGroupedGraph([CanBeNull] this IInputModeContext context) {
            // A null context yields null instead of throwing.
            if (context == null) {
                return null;
            } else {
                // A grouping service offered by the context itself wins over the one offered by
                // the context's graph.
                var groupedGraph = context.Get<IGroupingSupport>();
                if (groupedGraph != null) {
                    return groupedGraph;
                } else {
                    var gp = GraphExtensions.GetGraph(context);
                    if (gp != null) {
                        return gp.Get<IGroupingSupport>();
                    } else {
                        return null;
                    }
                }
            }
        }

        internal static void SetParentWithUndo(this IGroupingSupport groupedGraph, IInputModeContext context, INode node, INode nodeParent) {
            // The root needs no resizing, so the node is moved directly under the current
            // auto-adjust setting.
            if (nodeParent == groupedGraph.Hierarchy.Root) {
                groupedGraph.SetParent(node, nodeParent);
            } else {
                // Auto-adjust is suspended during the move so the parent is fitted only once, by
                // the undoable UpdateGroupBounds call below.
                using (groupedGraph.SuspendAutoAdjust()) {
                    groupedGraph.SetParent(node, nodeParent);
                }

                groupedGraph.UpdateGroupBounds(context, nodeParent, false);
            }
        }

        #pragma warning disable 1591
        #region Nested type: EmptyScope

        private sealed class EmptyScope : IDisposable {
            void IDisposable.Dispose() {
            }
            /// <summary>
            /// One shared instance is enough because disposing it does nothing.
            /// </summary>
            internal static readonly IDisposable Empty = new GroupNodeExtensions.EmptyScope();
        }
        #endregion

        #region Nested type: AutoAdjustSuspension

        private sealed class AutoAdjustSuspension : IDisposable {
            private readonly bool wasAutoAdjusting;
            private readonly IGroupingSupport groupingSupport;

            internal AutoAdjustSuspension([NotNull] IGroupingSupport groupedGraph) {
                this.groupingSupport = groupedGraph;
                // The previous value is kept and restored on dispose rather than forcing it back
                // to true, so nested suspensions unwind correctly.
                this.wasAutoAdjusting = this.groupingSupport.AutoAdjustGroupNodeBounds;
                this.groupingSupport.AutoAdjustGroupNodeBounds = false;
            }

            void IDisposable.Dispose() {
                this.groupingSupport.AutoAdjustGroupNodeBounds = wasAutoAdjusting;
            }
        }
        #endregion

        #region Nested type: GroupResizeUnit

        /// <summary>
        /// This class wraps one group resize. Use it by constructing an instance, calling
        /// SetNewBounds, then calling Commit or Cancel. When the node offers an IResizeGesture, the
        /// gesture carries out the resize; otherwise the graph bounds are set directly.
        /// </summary>
        internal sealed class GroupResizeUnit {
            private readonly IGraph graph;
            private readonly INode groupNode;
            private readonly IInputModeContext context;
            private readonly IResizeGesture resizeGesture;
            private readonly RectD originalBounds;
            private RectD newBounds;

            public INode GetGroupNode() {
                return groupNode;
            }

            public RectD GetOriginalBounds() {
                return originalBounds;
            }

            public GroupResizeUnit(IGraph gp, INode groupNode, IInputModeContext context) {
                this.graph = gp;
                this.groupNode = groupNode;
                this.context = context;
                resizeGesture = groupNode.Get<IResizeGesture>();
                // Without a gesture, originalBounds keeps the default RectD value and is not the
                // node's real layout.
                if (resizeGesture != null) {
                    resizeGesture.InitializeResize(context);
                    originalBounds = newBounds = resizeGesture.Bounds.ToRectD();
                }
            }

            public GroupNodeExtensions.GroupResizeUnit SetNewBounds(RectD bounds) {
                newBounds = bounds;
                if (resizeGesture == null) {
                    // Without a gesture the bounds are applied at once. Commit then sets the same
                    // bounds again, and Cancel cannot revert them.
                    graph.SetBounds(groupNode, newBounds);
                } else {
                    resizeGesture.HandleResize(context, originalBounds, newBounds);
                }
                return this;
            }

            public void Commit() {
                if (resizeGesture != null) {
                    // With a gesture, finishing the gesture applies the final bounds, so the
                    // direct SetBounds call below is skipped.
                    resizeGesture.ResizeFinished(context, originalBounds, newBounds);
                    return;
                }
                graph.SetBounds(groupNode, newBounds);
            }

            public void Cancel() {
                if (resizeGesture != null) {
                    resizeGesture.CancelResize(context, originalBounds);
                }
            }
        }
        #endregion
    }
}
