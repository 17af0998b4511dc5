/*
 * Answers hierarchy questions for a graph of type ox6I and keeps group node bounds large enough
 * for their contents. The hierarchy is read only through X0jD, walked upward until null, and j0jn,
 * whose result the code treats as the nodes under a node, with null meaning the top level.
 * CalculateMinimumEnclosedArea computes the needed bounds and the EnlargeGroupNode family grows
 * nodes to them. They write either straight through G0ol or, when an ex9E context is given,
 * through LayoutChange inside an Ex6F scope whose NS9s is called when nothing changed.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;
using zxGs;

namespace zaldaNia.layout.grouping
{
    public class GroupingSupport
    {
        private readonly ox6I graph;

        public GroupingSupport([Fxfb] ox6I graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException(nameof (graph));
            }
            this.graph = graph;
        }

        public bool HasGroupNodes()
        {
            // Some graph types answer early with false from their own checks; otherwise the
            // general test below runs.
            if (this.graph is nxtG view)
            {
                if (view.ExuE(false) == null)
                {
                    return false;
                }
            }
            else if (this.graph is xVTy wrapper && !wrapper.jVpx())
            {
                return false;
            }
            // A count mismatch between bS6c and the top-level list means some node sits below
            // another, which counts as having group nodes without scanning.
            if (this.graph.bS6c.Count != this.graph.j0jn((INode) null).Count)
            {
                return true;
            }
            using (IEnumerator<INode> enumerator = this.graph.bS6c.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    INode current = enumerator.Current;
                    if (this.graph.z0jh(current))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A cheaper variant: for nxtG, A3Wc and xVTy the type's own check is the whole answer
        /// (A3Wc always true), and only other graphs fall through to the count and z0jh scan.
        /// </summary>
        internal bool MayHaveGroupNodes()
        {
            if (this.graph is nxtG view)
            {
                return view.ExuE(false) != null;
            }
            if (this.graph is A3Wc)
            {
                return true;
            }
            if (this.graph is xVTy wrapper)
            {
                return wrapper.jVpx();
            }
            if (this.graph.bS6c.Count != this.graph.j0jn((INode) null).Count)
            {
                return true;
            }
            using (IEnumerator<INode> enumerator = this.graph.bS6c.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    INode current = enumerator.Current;
                    if (this.graph.z0jh(current))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void EnlargeGroupNode([Fxfb] INode groupNode, bool ancestors)
        {
            if (groupNode == null)
                return;
            INode node = groupNode;
            // Walks upward via X0jD. The walk stops at the first node whose combined rectangle
            // equals its current layout, even when ancestors is true, and after one node when
            // ancestors is false.
            for (; node != null; node = this.graph.X0jD(node))
            {
                RectD bounds = this.CalculateMinimumEnclosedArea(node);
                RectD layout = mxor.cxoI(node.Layout);
                RectD rectd = layout + bounds;
                if (!(rectd != layout))
                    break;
                this.graph.G0ol(node, rectd);
                if (!ancestors)
                    break;
            }
        }

        public void EnlargeAllGroupNodes()
        {
            // Bottom-up order grows each group before the groups above it, so a parent sees its
            // children's enlarged bounds. Only nodes with entries in j0jn are touched.
            foreach (INode groupNode in this.GetDescendantsBottomUp((INode) null))
            {
                if (this.graph.j0jn(groupNode).Count > 0)
                    this.EnlargeGroupNode(groupNode, false);
            }
        }

        public void EnlargeAllGroupNodes([Fxfb] ex9E context)
        {
            using (k3gA x = Xx6i.Ex6F(this.graph, nxTn.d("EnlargeGroupNodes.UndoName"), nxTn.d("EnlargeGroupNodes.RedoName")))
            {
                // Collects whether any node changed; with no change NS9s is called on the scope
                // before it is disposed.
                bool flag = false;
                foreach (INode groupNode in this.GetDescendantsBottomUp((INode) null))
                {
                    if (this.graph.j0jn(groupNode).Count > 0)
                        flag |= this.EnlargeToEnclosedArea(context, groupNode);
                }
                if (!flag)
                    x.NS9s();
            }
        }

        public void EnlargeGroupNode([Fxfb] ex9E context, [Fxfb] INode node, bool ancestors)
        {
            if (node == null)
                return;
            using (k3gA x = Xx6i.Ex6F(this.graph, nxTn.d("EnlargeGroupNodes.UndoName"), nxTn.d("EnlargeGroupNodes.RedoName")))
            {
                bool flag = false;
                // The do-while always processes the given node. Unlike the overload without a
                // context, it does not stop at an unchanged node and, with ancestors set,
                // continues to the top.
                do
                {
                    flag |= this.EnlargeToEnclosedArea(context, node);
                    node = this.graph.X0jD(node);
                }
                while (ancestors && node != null);
                if (!flag)
                    x.NS9s();
            }
        }

        internal void SetNodeLayout([Fxfb] ex9E context, [Fxfb] INode node, RectD newLayout)
        {
            using (Xx6i.Ex6F(this.graph, nxTn.d("EnlargeGroupNodes.UndoName"), nxTn.d("EnlargeGroupNodes.RedoName")))
            {
                // The node's layout is applied first, then only its direct X0jD parent is
                // enlarged, and Commit runs last so the bounds calculator sees the final state.
                GroupingSupport.LayoutChange change = new GroupingSupport.LayoutChange(this.graph, node, context).SetLayout(newLayout);
                ox6I g = this.graph;
                if (g != null)
                {
                    INode groupNode = g.X0jD(node);
                    if (groupNode != null)
                        this.EnlargeToEnclosedArea(context, groupNode);
                }
                change.Commit();
            }
        }

        private bool EnlargeToEnclosedArea([Fxfb] ex9E context, [Fxfb] INode node)
        {
            RectD rectD1 = mxor.cxoI(node.Layout);
            // The current layout is combined with the minimum area and passed through Xx6i.Sx6v
            // with false. A LayoutChange is issued only when the result differs, and the return
            // value reports that.
            RectD rectD2 = Xx6i.Sx6v(node, this.CalculateMinimumEnclosedArea(node) + rectD1, false);
            if (rectD2 != rectD1)
            {
                new GroupingSupport.LayoutChange(this.graph, node, context).SetLayout(rectD2).Commit();
                return true;
            }
            return false;
        }

        public RectD CalculateMinimumEnclosedArea([Fxfb] INode groupNode)
        {
            // Throws unless BSo8 accepts the node; nodes for which z0jh is false yield
            // RectD.Empty.
            if (!this.graph.BSo8(groupNode))
            {
                throw new ArgumentException("The node is not a regular group node", nameof (groupNode));
            }
            if (!this.graph.z0jh(groupNode))
            {
                return RectD.Empty;
            }
            // An oVuO found for the node replaces the whole default computation, including insets.
            oVuO calculator = PxaH.TxaJ<oVuO>(groupNode);
            if (calculator != null)
                return calculator.oS4B(this.graph, groupNode);
            RectD layoutSum = RectD.Empty;
            IEnumerator<INode> enumerator = this.graph.j0jn(groupNode).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    INode current = enumerator.Current;
                    // Accumulates with + starting from RectD.Empty over every entry j0jn lists for
                    // the group.
                    layoutSum = layoutSum + mxor.cxoI(current.Layout);
                }
            }
            finally
            {
                if (enumerator != null)
                    enumerator.Dispose();
            }
            return GroupingSupport.EnlargeByInsets(groupNode, layoutSum);
        }

        private static RectD EnlargeByInsets(INode node, RectD layoutSum)
        {
            // When vxrX is true for the sum, it is returned without insets.
            if (layoutSum.vxrX())
            {
                return layoutSum;
            }
            return layoutSum + GroupingSupport.GetInsets(node);
        }

        private static InsetsD GetInsets(INode node)
        {
            P3Gr x = PxaH.TxaJ<P3Gr>(node);
            if (x != null)
                return x.b0e4(node);
            // Fallback when no P3Gr is found for the node.
            return new InsetsD(5.0);
        }

        [Fxfb]
        public IEnumerable<INode> GetDescendants([CanBeNull] INode node)
        {
            // Iterative depth-first walk with an explicit stack; children are pushed in list order
            // and popped last first. Example: top-level [A, B] with C under A gives B, A, C. Each
            // node comes after its parent. A null node starts from the top level.
            List<INode> iNodeList1 = new List<INode>();
            List<INode> iNodeList2 = new List<INode>();
            iNodeList2.AddRange((IEnumerable<INode>) this.graph.j0jn(node));

            while (iNodeList2.Count > 0)
            {
                INode iNode = iNodeList2[iNodeList2.Count - 1];
                iNodeList2.RemoveAt(iNodeList2.Count - 1);
                iNodeList1.Add(iNode);
                if (this.graph.z0jh(iNode))
                {
                    IListEnumerable<INode> iListEnumerable = this.graph.j0jn(iNode);
                    if (iListEnumerable.Count > 0)
                        iNodeList2.AddRange((IEnumerable<INode>) iListEnumerable);
                }
            }
            return (IEnumerable<INode>) iNodeList1;
        }

        [Fxfb]
        public IList<INode> GetPathToRoot([CanBeNull] INode node)
        {
            if (node == null)
            {
                // A null node gets an f30z wrapper instead of a walk; other nodes must pass BSo8.
                return (IList<INode>) new f30z<INode>(node);
            }
            if (!this.graph.BSo8(node))
            {
                throw new ArgumentException("Item is not contained in the graph.", nameof (node));
            }
            // Starts with the node itself and follows X0jD upward, so the last entry is the node
            // whose X0jD is null.
            List<INode> iNodeList1 = new List<INode>();
            while (node != null)
            {
                iNodeList1.Add(node);
                node = this.graph.X0jD(node);
            }
            return (IList<INode>) iNodeList1;
        }

        [Fxfb]
        public IEnumerable<INode> GetDescendantsBottomUp([CanBeNull] INode node)
        {
            List<INode> iNodeList1 = new List<INode>();
            List<INode> iNodeList2 = new List<INode>();
            iNodeList2.AddRange((IEnumerable<INode>) this.graph.j0jn(node));

            while (iNodeList2.Count > 0)
            {
                INode iNode = iNodeList2[iNodeList2.Count - 1];
                iNodeList2.RemoveAt(iNodeList2.Count - 1);
                iNodeList1.Add(iNode);
                if (this.graph.z0jh(iNode))
                {
                    IListEnumerable<INode> iListEnumerable = this.graph.j0jn(iNode);
                    if (iListEnumerable.Count > 0)
                        iNodeList2.AddRange((IEnumerable<INode>) iListEnumerable);
                }
            }
            // Reversing the same pre-order places every node before its ancestors, e.g. C, A, B
            // for the example in GetDescendants.
            iNodeList1.Reverse();
            return (IEnumerable<INode>) iNodeList1;
        }

        public bool IsDescendant([CanBeNull] INode node, [CanBeNull] INode ancestor)
        {
            // A node is never its own descendant.
            if (node == ancestor)
                return false;
            INode root = (INode) null;
            // Walks X0jD until reaching the ancestor or null. With a null ancestor every non-null
            // node counts as a descendant, because the walk always ends at null.
            while (node != root && node != ancestor)
            {
                node = this.graph.X0jD(node);
            }
            return node == ancestor;
        }

        [CanBeNull]
        public INode GetNearestCommonAncestor([Fxfb] params INode[] nodes)
        {
            return this.GetNearestCommonAncestor((IEnumerable<INode>) nodes);
        }

        /// <summary>
        /// Works on the nodes' X0jD parents. The first parent's upward chain, ending in null, is
        /// the candidate list, and the set holds nodes already known to lie off it. Any later
        /// parent walks up until it meets the chain, and the chain is cut to start there. Example:
        /// A under P, P under R, B under Q, Q under R. The chain is [P, R, null]. B's walk adds Q,
        /// finds R at index 1, trims the chain to [R, null] and returns R. An empty sequence or any
        /// top-level node returns null.
        /// </summary>
        [CanBeNull]
        public INode GetNearestCommonAncestor([Fxfb] IEnumerable<INode> nodes)
        {
            ICollection<INode> j3Mk = new J3Mk<INode>();
            INode node1 = (INode) null;
            List<INode> iNodeList = new List<INode>();
            IEnumerator<INode> enumerator = nodes.GetEnumerator();
            if (enumerator.MoveNext())
            {
                INode node2 = this.graph.X0jD(enumerator.Current);
                if (node2 == node1)
                    return node1;
                INode node3 = node2;
                while (node3 != node1)
                {
                    iNodeList.Add(node3);
                    node3 = this.graph.X0jD(node3);
                }
                iNodeList.Add(node1);
                j3Mk.Add(node2);
                while (enumerator.MoveNext())
                {
                    INode current = enumerator.Current;
                    INode node4 = this.graph.X0jD(current);
                    if (node4 == node1)
                        return node1;
                    // This parent was already walked or is the current candidate, so it cannot
                    // move the candidate further up.
                    if (j3Mk.Contains(node4))
                        continue;
                    int index;
                    while ((index = iNodeList.IndexOf(node4)) < 0)
                    {
                        j3Mk.Add(node4);
                        node4 = this.graph.X0jD(node4);
                    }
                    if (index > 0)
                        iNodeList.RemoveRange(0, index);
                    node2 = node4;
                }
                return node2;
            }
            return node1;
        }

        /// <summary>
        /// Wraps one node's layout change. When a yxs2 is found for the node, the change goes
        /// through it in the order construction (L041), SetLayout (l04k), then Commit (M04T) or
        /// Cancel (N04A). Without one, SetLayout and Commit both write newLayout through G0ol,
        /// Cancel does nothing, and originalLayout keeps its default value.
        /// </summary>
        internal sealed class LayoutChange
        {
            private readonly ox6I graph;
            private readonly INode node;
            private readonly ex9E context;
            private readonly yxs2 boundsCalculator;
            private readonly RectD originalLayout;
            private RectD newLayout;

            public INode Node
            {
                get
                {
                    return this.node;
                }
            }

            public RectD OriginalLayout
            {
                get
                {
                    return this.originalLayout;
                }
            }

            public LayoutChange(ox6I graph, INode node, ex9E context)
            {
                this.graph = graph;
                this.node = node;
                this.context = context;
                this.boundsCalculator = PxaH.TxaJ<yxs2>(node);
                if (this.boundsCalculator != null)
                {
                    this.boundsCalculator.L041(context);
                    // The recorded original is what later l04k, M04T and N04A calls compare
                    // against.
                    this.originalLayout = this.newLayout = mxor.cxoI(this.boundsCalculator.QSDl);
                }
            }

            public GroupingSupport.LayoutChange SetLayout(RectD newLayout)
            {
                this.newLayout = newLayout;
                if (this.boundsCalculator != null)
                    this.boundsCalculator.l04k(this.context, this.originalLayout, this.newLayout);
                else
                    this.graph.G0ol(this.node, this.newLayout);
                // Returns itself so callers can chain Commit directly after SetLayout.
                return this;
            }

            public void Commit()
            {
                if (this.boundsCalculator != null)
                    this.boundsCalculator.M04T(this.context, this.originalLayout, this.newLayout);
                else
                    this.graph.G0ol(this.node, this.newLayout);
            }

            public void Cancel()
            {
                if (this.boundsCalculator == null)
                    return;
                this.boundsCalculator.N04A(this.context, this.originalLayout);
            }
        }
    }
}
