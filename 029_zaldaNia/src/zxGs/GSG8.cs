/*
 * Handles drag-and-drop of a node onto a canvas. While dragging, it builds a one-node preview
 * graph from the dragged data and keeps that preview under the pointer. On drop, it creates a copy
 * of the node, with its labels and ports, in the real graph. x0pj and TryGetDropTarget pick a drop
 * target from hit-tested nodes, filtering by group status, the two parent flags and the aSG9
 * predicate, and ASoV applies the same rules again when it creates the node. Creation is reached
 * through the RSaw delegate set in Initialize. That delegate turns the drop location into a layout
 * via GetNodeLayout and cSr0, and VSGo decides whether the copy becomes a group node.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
    /// <summary>
    /// Input mode that creates a node in the graph when a node is dropped onto the canvas.
    /// </summary>
    public class GSG8 : PSKK<zaldaNia.Graph.INode>
    {
        /// <summary>
        /// Decides which targets a drop may use. Initialize sets it to accept everything. ASoV also
        /// calls it with null for drops on the empty canvas, so a custom predicate must handle
        /// null.
        /// </summary>
        private System.Predicate<zaldaNia.Graph.INode> dropTargetPredicate;
        private bool allowFolderNodesAsParents;
        private bool allowNonGroupNodesAsParents;
        /// <summary>
        /// Decides, per dragged node, whether the created node is a group node; the default never
        /// creates groups.
        /// </summary>
        private System.Predicate<zaldaNia.Graph.INode> groupNodePredicate = node => false;

        /// <summary>
        /// Both protected constructors end in Initialize, so the creation callback and the
        /// accept-all target predicate are always in place after construction.
        /// </summary>
        protected GSG8([NotNull] string expectedDataFormat) : base(expectedDataFormat)
        {
            Initialize();
        }

        private void Initialize()
        {
            // VSK2 receives the callback through which the dropped node is finally created.
            // CreateDroppedNode converts the drop location into a layout before delegating to
            // ASoV.
            VSK2 = new RSaw<zaldaNia.Graph.INode>(CreateDroppedNode);
            aSG9 = node => true;
        }

        protected GSG8([NotNull] Type expectedType) : base(expectedType)
        {
            groupNodePredicate = node => false;
            Initialize();
        }

        public GSG8() : this(typeof(zaldaNia.Graph.INode))
        {
        }

        [NotNull]
        public Predicate<INode> VSGo
        {
            get => groupNodePredicate;
            set => groupNodePredicate = value;
        }

        [NotNull]
        public Predicate<INode> aSG9
        {
            get => dropTargetPredicate;
            set => dropTargetPredicate = value;
        }

        protected override bool W01F([NotNull] DragEventArgs args)
        {
            if (base.W01F(args))
            {
                // Even when the base accepts the drag, it is refused with DragDropEffects.None if
                // no node could be obtained from the data in l0pl.
                if (l0pl != null)
                {
                    return true;
                }

                args.Effects = DragDropEffects.None;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Builds the preview as a single node at the origin with the size of the dragged node's
        /// layout, plus copies of its labels, its ports and their labels; k0p8 later moves it to
        /// the pointer.
        /// </summary>
        protected override void o0pK([NotNull] ox6I previewGraph)
        {
            var droppedData = l0pl;
            if (droppedData != null)
            {
                var container = previewGraph.ASoV(new RectD(PointD.Origin, mxor.Fxoq(droppedData.Layout)), droppedData.Style, droppedData.Tag);
                foreach (var label in droppedData.Labels)
                {
                    previewGraph.AddLabel(container, label.Text, label.LayoutParameter,
                        label.Style, label.PreferredSize, label.Tag);
                }
                foreach (var port in droppedData.S0yk)
                {
                    var portCopy = previewGraph.r0of(container, port.m0yL, port.Style, port.Tag);
                    foreach (var label in port.Labels)
                    {
                        previewGraph.AddLabel(portCopy, label.Text, label.LayoutParameter,
                            label.Style, label.PreferredSize, label.Tag);
                    }
                }
            }
        }

        [CanBeNull]
        protected virtual INode ASoV([NotNull] ex9E context, [NotNull] ox6I graph, [NotNull] INode node,
            [CanBeNull] GxZi dropTarget, RectD layout)
        {
            INode newNode;
            INode parent = dropTarget as INode;
            // With no parent, aSG9(null) must allow the empty canvas. With a parent, that parent
            // must be a group, or a folder when uSGq is set, or any other node when BSGU is set;
            // otherwise null is returned and nothing is created.
            bool createGroup = groupNodePredicate(node);
            if (parent == null)
            {
                if (!aSG9(null))
                {
                    return null;
                }
                if (createGroup)
                {
                    newNode = graph.N0or(null, layout, node.Style, node.Tag);
                }
                else
                {
                    newNode = graph.ASoV(layout, node.Style, node.Tag);
                }
                // Labels and ports are only copied when graph.BSo8 holds for the new node, but the
                // node is returned either way.
                if (graph.BSo8(newNode))
                {
                    CopyLabelsAndPorts(graph, node, newNode);
                }
                return newNode;
            }

            bool isGroup = graph.z0jh(parent);
            if (!isGroup && !uSGq && !BSGU)
            {
                return null;
            }

            bool isFolder = false;
            o3Ps foldingView = null;
            if (!isGroup)
            {
                foldingView = PxaH.TxaJ<o3Ps>(graph);
                // A folder is a non-group node whose counterpart from foldingView.s0C1 is a group
                // in foldingView.b0C9.Q3g8; if no folding view is found, no node counts as a
                // folder.
                isFolder = foldingView != null && foldingView.b0C9.Q3g8.z0jh(foldingView.s0C1<INode>(parent));
            }

            // For example, with uSGq false and BSGU true, a folder parent returns null here, while
            // a plain non-group parent passes the next check.
            if (isFolder && !uSGq)
            {
                return null;
            }
            if (!isFolder && !isGroup && !BSGU)
            {
                return null;
            }

            // Creation runs inside the scope from Xx6i.Ex6F with the undo and redo names. The
            // using block disposes that scope on every exit, including the early return from the
            // folder branch.
            using (Xx6i.Ex6F(graph, nxTn.d("NodeDropInputMode.NodeDropped.UndoName"),
                nxTn.d("NodeDropInputMode.NodeDropped.RedoName")))
            {
                if (isFolder)
                {
                    // For a folder, the node is created in the master graph under the folder's
                    // counterpart, and its labels and ports are copied without the BSo8 check.
                    var masterGraph = foldingView.b0C9.Q3g8;
                    if (createGroup)
                    {
                        newNode = masterGraph.N0or(foldingView.s0C1<INode>(parent), layout, node.Style, node.Tag);
                    }
                    else
                    {
                        newNode = masterGraph.ASoV(foldingView.s0C1<INode>(parent), layout, node.Style, node.Tag);
                    }
                    CopyLabelsAndPorts(masterGraph, node, newNode);
                    return newNode;
                }

                if (createGroup)
                {
                    newNode = graph.N0or(parent, layout, node.Style, node.Tag);
                }
                else
                {
                    newNode = graph.ASoV(parent, layout, node.Style, node.Tag);
                }

                if (graph.BSo8(newNode))
                {
                    CopyLabelsAndPorts(graph, node, newNode);
                    // Only a node for which BSo8 holds gets its labels and ports, and is followed
                    // by the call to oxzf with the context, the parent and true.
                    zxzq.yxzO(graph).oxzf(context, parent, true);
                }
            }
            return newNode;
        }
        
        /// <summary>
        /// Copies each label of source, and each port with its own labels, onto target in graph,
        /// keeping text, layout parameter, style, preferred size and tag; ports keep their m0yL
        /// value.
        /// </summary>
        private static void CopyLabelsAndPorts([NotNull] ox6I graph, [NotNull] INode source, [NotNull] INode target)
        {
            foreach (var label in source.Labels)
            {
                graph.AddLabel(target, label.Text, label.LayoutParameter,
                    label.Style, label.PreferredSize, label.Tag);
            }
            foreach (var port in source.S0yk)
            {
                var portCopy = graph.r0of(target, port.m0yL, port.Style, port.Tag);
                foreach (var label in port.Labels)
                {
                    graph.AddLabel(portCopy, label.Text, label.LayoutParameter,
                        label.Style, label.PreferredSize, label.Tag);
                }
            }
        }

        [CanBeNull]
        protected override GxZi x0pj(PointD location)
        {
            var graph = Xx6i.hx62(g0lH);
            if (graph != null)
            {
                // Returns null when the current drag event has already refused the drop; a missing
                // graph from g0lH also yields null.
                if (Hgej != null && Hgej.Effects == DragDropEffects.None)
                {
                    return null;
                }

                var dropTarget = TryGetDropTarget(graph);

                // Without dropped node data, the hit-tested target is returned unchecked;
                // otherwise aSG9 must accept it.
                if (l0pl == null || dropTarget == null)
                {
                    return dropTarget;
                }
                if (aSG9(dropTarget))
                {
                    return dropTarget;
                }
                return null;
            }
            return null;
        }

        [CanBeNull]
        private INode TryGetDropTarget([NotNull] ox6I graph)
        {
            if (g0lH != null)
            {
                var hitTester = PxaH.TxaJ<G3Gs<INode>>(g0lH);
                if (hitTester == null)
                {
                    return null;
                }
                o3Ps foldingView = null;
                if (uSGq || BSGU)
                {
                    foldingView = PxaH.TxaJ<o3Ps>(graph);
                }
                foreach (var candidate in hitTester.d0Ox(E01X(), cxou.Ux5E(xgea)))
                {
                    // Candidates for which graph.BSo8 does not hold are never offered as targets.
                    if (!graph.BSo8(candidate))
                    {
                        continue;
                    }
                    bool isGroup = graph.z0jh(candidate);
                    if (!isGroup && !uSGq && !BSGU)
                    {
                        continue;
                    }
                    bool isFolder = !isGroup && foldingView != null
                        && foldingView.b0C9.Q3g8.z0jh(foldingView.s0C1<INode>(candidate));
                    if (isFolder && !uSGq)
                    {
                        continue;
                    }
                    if (!isFolder && !isGroup && !BSGU)
                    {
                        continue;
                    }
                    if (aSG9(candidate))
                    {
                        return candidate;
                    }
                }
            }
            return null;
        }

        [DefaultValue(false)]
        public bool uSGq
        {
            // Lets folder nodes serve as drop parents; ASoV then creates the new node in the
            // master graph under the folder's counterpart.
            get => allowFolderNodesAsParents;
            set => allowFolderNodesAsParents = value;
        }

        [DefaultValue(false)]
        public bool BSGU
        {
            // Lets nodes that are neither groups nor folders serve as drop parents.
            get => allowNonGroupNodesAsParents;
            set => allowNonGroupNodesAsParents = value;
        }

        protected override void k0p8(ox6I previewGraph, PointD location)
        {
            // The preview node is given the same layout the drop would produce, so the preview
            // matches the node that will be created; the canvas is then asked to refresh.
            var previewNode = Kx7z.OxUP<INode>(previewGraph.bS6c);
            if (previewNode != null)
            {
                previewGraph.G0ol(previewNode, GetNodeLayout(l0pl, location));
                Canvas?.rxNS();
            }
        }

        /// <summary>
        /// Keeps the size of the node's layout and lets cSr0 decide where a box of that size goes
        /// relative to location.
        /// </summary>
        private RectD GetNodeLayout(INode node, PointD location)
        {
            return cSr0(location, mxor.Fxoq(node.Layout));
        }
        
        /// <summary>
        /// Overriding this changes placement everywhere, because the preview, the drop
        /// visualization and the created node all use its result.
        /// </summary>
        protected virtual RectD cSr0(PointD location, SizeD size)
        {
            return RectD.Kxrp(location, size);
        }

        protected override void J0yU(object canvas, QxOc dropContext)
        {
            UpdateDropVisualization(canvas, dropContext);
        }

        private void UpdateDropVisualization(object canvas, QxOc dropContext)
        {
            // Nothing is drawn before the preview graph uSKJ exists, or while it or l0pl has no
            // node.
            if (uSKJ == null)
            {
                return;
            }
            var draggedNode = l0pl;
            var previewNode = uSKJ.bS6c.FirstOrDefault();
            if (draggedNode != null && previewNode != null)
            {
                RectD layout = GetNodeLayout(draggedNode, dropContext.hxO3());
                // A visualizer found through the dragged node's lookup wins, with YxnY.Oxnu as the
                // fallback; the cast throws InvalidCastException if canvas is not a Tx9x.
                var visualizer = PxaH.TxaJ<Rx4v>(draggedNode) ?? YxnY.Oxnu;
                visualizer.J0yU((Tx9x)canvas, dropContext, layout, previewNode);
            }
        }

        private INode CreateDroppedNode(ex9E context, ox6I graph, INode node, GxZi dropTarget, PointD location)
        {
            return ASoV(context, graph, node, dropTarget, GetNodeLayout(node, location));
        }
    }
}
