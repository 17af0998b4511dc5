/*
 * Extension methods that build group structure on a graph of type ox6I. GroupNodes obtains a node
 * from N0or under the nearest common ancestor of the given nodes. It then moves the top-most of
 * those nodes into it through ReparentNodes and sizes it with
 * GroupingSupport.CalculateMinimumEnclosedArea. The other helpers resize a group to its contents
 * or reparent a node and enlarge its new parent. GetGroupingSupport builds a fresh GroupingSupport
 * on every call, so these methods share no state beyond the graph itself.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zxGs;

namespace zaldaNia.layout.grouping
{
    public static class GroupingExtensions
    {
        [Fxfb]
        public static GroupingSupport GetGroupingSupport([Fxfb] this ox6I graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException(nameof (graph));
            }
            return new GroupingSupport(graph);
        }

        public static void AdjustGroupNodeLayout([Fxfb] this ox6I graph, [Fxfb] INode groupNode)
        {
            // The computed area goes through Xx6i.Sx6v before G0ol applies it. The flag passed
            // along is true only when z0jh holds for the node and j0jn lists nothing under it.
            RectD rectD = graph.GetGroupingSupport().CalculateMinimumEnclosedArea(groupNode);
            graph.G0ol(groupNode, Xx6i.Sx6v(groupNode, rectD, graph.z0jh(groupNode) && graph.j0jn(groupNode).Count == 0));
        }

        [Fxfb]
        internal static Fxkm GetGroupNodeStyleFactory([Fxfb] this ox6I graph)
        {
            return graph.B0oo.I0y5();
        }

        public static void ReparentNodes(
            [Fxfb] this ox6I graph,
            [Fxfb] INode parent,
            [Fxfb] IEnumerable<INode> children)
        {
            // Children are checked for null nowhere; only the parent is validated, against BSo8.
            if (parent == null)
            {
                throw new ArgumentNullException(nameof (parent));
            }
            if (!graph.BSo8(parent))
            {
                throw new ArgumentException("Parent not in hierarchy.", nameof (parent));
            }
            // Copied once so a lazy children sequence is enumerated only a single time; the set
            // copy gives fast membership checks.
            List<INode> list = new List<INode>(children);
            J3Mk<INode> childSet = new J3Mk<INode>((IEnumerable<INode>) list);
            List<INode> iNodeList = new List<INode>(childSet.Count);
            using (List<INode>.Enumerator enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    INode current = enumerator.Current;
                    // Skips any node whose X0jD result is itself among the children, so only the
                    // top-most given nodes move. With children [A, B] and X0jD(B) == A, only A is
                    // passed to f0o9 and B stays under A.
                    if (!childSet.Contains(graph.X0jD(current)))
                        iNodeList.Add(current);
                }
            }
            if (iNodeList.Count <= 0)
                return;
            using (List<INode>.Enumerator enumerator = iNodeList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    INode node = enumerator.Current;
                    graph.f0o9(node, parent);
                }
            }
        }

        [Fxfb]
        public static INode GroupNodes([Fxfb] this ox6I graph, [Fxfb] params INode[] children)
        {
            return GroupingExtensions.GroupNodes(graph, (IEnumerable<INode>) children);
        }

        [Fxfb]
        public static INode GroupNodes([Fxfb] this ox6I graph, [Fxfb] IEnumerable<INode> children)
        {
            List<INode> source = new List<INode>(children);
            // With no children, N0or is called with every argument null, and the result is
            // returned without reparenting or sizing.
            if (source.Count == 0)
            {
                return graph.N0or((INode) null, (RectD?) null, null, null);
            }
            INode node = graph.GetGroupingSupport().GetNearestCommonAncestor((IEnumerable<INode>) source);
            // The starting rectangle has B0oo.Size; with no common ancestor it sits at the origin,
            // otherwise RectD.Kxrp places it from the ancestor's layout.
            RectD layout = node == null
                ? new RectD(PointD.Origin, graph.B0oo.Size)
                : RectD.Kxrp(mxor.qxov(node.Layout), graph.B0oo.Size);
            INode groupParentNode = graph.N0or(node, new RectD?(layout), graph.GetGroupNodeStyleFactory(), null);
            graph.ReparentNodes(groupParentNode, (IEnumerable<INode>) source);
            // When j0jn lists nothing under the new node, the sizing step is skipped, and the node
            // goes through the manager from Xx6i.QxvC if there is one.
            if (graph.j0jn(groupParentNode).Count == 0)
            {
                o3Ps manager = Xx6i.QxvC(graph);
                if (manager != null)
                {
                    INode item = manager.s0C1<INode>(groupParentNode);
                    manager.b0C9.J0Cz(item);
                }
                return groupParentNode;
            }
            // Sizing runs after reparenting, because CalculateMinimumEnclosedArea reads the nodes
            // now under the group.
            RectD rectD = graph.GetGroupingSupport().CalculateMinimumEnclosedArea(groupParentNode);
            graph.G0ol(groupParentNode, rectD);
            return groupParentNode;
        }

        internal static RectD GetDefaultNodeBounds([Fxfb] this ox6I graph)
        {
            // Same rectangle GroupNodes starts from when the grouped nodes have no common
            // ancestor.
            return new RectD(PointD.Origin, graph.B0oo.Size);
        }

        internal static void SetParentAndEnlarge(
            this ox6I graph,
            ex9E context,
            INode node,
            INode parent)
        {
            // f0o9 runs in both branches; the only difference is that a non-null parent is then
            // enlarged once, without its ancestors.
            if (parent != null)
            {
                graph.f0o9(node, parent);
                graph.GetGroupingSupport().EnlargeGroupNode(context, parent, false);
            }
            else
                graph.f0o9(node, parent);
        }
    }
}
