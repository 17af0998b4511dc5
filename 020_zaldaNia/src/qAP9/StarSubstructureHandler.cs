/*
 * Finds star-shaped substructures, lays out each one on its own, and collapses each into a single
 * root node sized to the star's bounding square, so that the main layout treats the star as one
 * node. Prepare finds the stars with StarSubstructureFinder while edge weights are temporarily
 * adjusted. For each star it builds a StarSubstructure that runs a StarLayouter, stores every
 * member's offset and resizes the root. Restore must follow Prepare: it expands each star around
 * the root's new position and clears the stored stars and roots. In the dummy-root style a new
 * node stands in as the hub between these two calls.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    internal class StarSubstructureHandler
    {
        // Constants
        private const StarSubstructureStyle UnhandledStyle = (StarSubstructureStyle)0;
        private const StarSubstructureStyle PrimaryStyle = (StarSubstructureStyle)1;
        private const StarSubstructureStyle DummyRootStyle = (StarSubstructureStyle)2;
        private const xhqw MarkedNodesMode = (xhqw)2;
        private const xhqw RestrictedMode = (xhqw)3;
        private const bhlY PostProcessingMode = (bhlY)1;

        // Fields
        private readonly GhA2 layouter;
        /// <summary>
        /// Stars from the last Prepare; Restore empties this list.
        /// </summary>
        private readonly Lqf3 substructures;
        /// <summary>
        /// Roots of those stars, used by IsStarRoot. With a dummy root this set holds the dummy,
        /// not the original hub.
        /// </summary>
        private readonly oqwb roots;

        // Constructors
        internal StarSubstructureHandler(GhA2 layouter)
        {
            this.layouter = layouter;
            substructures = new Lqf3();
            roots = new oqwb();
        }

        // Methods
        internal virtual void Prepare(LqyC graph)
        {
            // When handling is disabled, state from an earlier Prepare is not cleared.
            if (!IsEnabled())
            {
                return;
            }
            substructures.Clear();
            roots.Clear();
            Phhn reversedEdges = new Phhn();
            // Edges with a negative weight are reversed for the search, so the finder sees them
            // pointing the other way. The list records them so they can be flipped back
            // afterwards.
            IDataProvider edgeWeights = graph.ijb7(GhA2.BhAb);
            if (edgeWeights != null)
            {
                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    if (edgeWeights.GetDouble(edge) < 0d)
                    {
                        graph.ReverseEdge(edge);
                        reversedEdges.Add(edge);
                    }
                }
                // During the search the weights read as indicators: -2.5 becomes 1 and 0 stays 0.
                graph.ujeh(GhA2.BhAb, new NonZeroIndicatorMap(edgeWeights));
            }
            // Marks are only read in mode 2. Otherwise they are null, and MjWQ accepts every node.
            IDataProvider marks = layouter.rjwY() == MarkedNodesMode ? graph.ijb7(GhA2.MhAM) : null;
            IDataProvider indicators = graph.ijb7(GhA2.BhAb);
            StarSubstructureFinder finder = new StarSubstructureFinder(marks, layouter.WYj3());
            bool useDummyRoot = UsesDummyRoot();
            Lqf3 found = finder.a(graph, layouter.TYjk(), indicators, useDummyRoot);
            // Reversing again restores each edge's direction, and the original weights are
            // registered back under the same key.
            if (edgeWeights != null)
            {
                for (fqJR edges = reversedEdges.thhs(); edges.vj5N(); edges.fj57())
                {
                    graph.ReverseEdge(edges.SjnK);
                }
                reversedEdges.Clear();
                graph.ujeh(GhA2.BhAb, edgeWeights);
            }
            // One StarLayouter is shared by all stars, and it reads the layouter's settings every
            // time it runs.
            StarLayouter starLayouter = new StarLayouter(layouter);
            for (int index = 0; index < found.Count; index++)
            {
                Cqsf nodes = (Cqsf)found[index];
                // The constructor locates the root and throws if the node set is not a valid star.
                // Prepare then collapses the star, so GetRoot() afterwards returns the dummy when
                // one is used.
                StarSubstructure substructure = new StarSubstructure(graph, nodes, useDummyRoot, starLayouter);
                substructure.Prepare();
                substructures.Add(substructure);
                roots.Add(substructure.GetRoot());
            }
        }

        internal virtual void Restore(LqyC graph)
        {
            if (substructures.rr())
            {
                return;
            }
            oqwb innerEdges = new oqwb();
            // Each star is expanded, and its inner edges are collected before the list is cleared
            // so that post-processing can route them.
            for (int index = 0; index < substructures.Count; index++)
            {
                StarSubstructure substructure = (StarSubstructure)substructures[index];
                substructure.Restore();
                innerEdges.ro(substructure.InnerEdges);
            }
            substructures.Clear();
            roots.Clear();
            if (RequiresEdgePostProcessing(layouter))
            {
                PostProcessEdges(innerEdges, graph);
            }
        }

        private bool UsesDummyRoot()
        {
            return layouter.fYjm() == DummyRootStyle;
        }

        private bool IsEnabled()
        {
            StarSubstructureStyle style = layouter.fYjm();
            // Style 0 disables handling. In mode 3 only style 1 is handled, so style 2 in mode 3
            // gives false. Any other mode accepts every nonzero style.
            if (style == UnhandledStyle)
            {
                return false;
            }
            if (layouter.rjwY() != RestrictedMode)
            {
                return true;
            }
            return style == PrimaryStyle;
        }

        private static void PostProcessEdges(oqwb edges, LqyC graph)
        {
            Mqd9.a(graph, edges);
        }

        private static bool RequiresEdgePostProcessing(GhA2 layouter)
        {
            // Post-processing needs both the dummy-root style and PjkT.rY06() equal to 1.
            return layouter.fYjm() == DummyRootStyle && layouter.PjkT.rY06() == PostProcessingMode;
        }

        internal virtual bool IsStarRoot(rAp6 node)
        {
            // Only meaningful between Prepare and Restore, since Restore empties the set.
            return roots.Contains(node);
        }

        // Nested Types
        private sealed class NonZeroIndicatorMap : DataProviderBase
        {
            // Fields
            private readonly IDataProvider weights;

            // Constructors
            public NonZeroIndicatorMap(IDataProvider weights)
            {
                this.weights = weights;
            }

            // Methods
            public override double GetDouble(object c)
            {
                // Any nonzero weight, negative included, maps to 1; zero maps to 0.
                return weights.GetDouble(c) != 0d ? 1 : 0;
            }
        }

        private sealed class StarLayouter : jAYF
        {
            // Fields
            private readonly GhA2 layouter;

            // Constructors
            internal StarLayouter(GhA2 layouter)
            {
                this.layouter = layouter;
            }

            // Methods
            public bool ConsidersLabels()
            {
                return layouter.CjMj() || layouter.cjXk();
            }

            /// <summary>
            /// Lays out the star in its own graph view. The comparer puts the hub first, and the
            /// provider under Wlql.LlqP is swapped for one with a default for the duration of the
            /// layout. Afterwards the original provider is put back, or the key is removed if there
            /// was none, so the swap does not outlive the call.
            /// </summary>
            public void ApplyLayout(LqyC c)
            {
                RhVW diskLayouter = new RhVW();
                diskLayouter.HjMY(layouter.CjMj());
                diskLayouter.djXc(layouter.cjXk());
                diskLayouter.bjXN(layouter.EjXM());
                diskLayouter.njXg(layouter.IjXx());
                diskLayouter.bjcK(layouter.eYTX.ojcJ());
                rAp6 center = FindCenter(c);
                StarNodeComparer comparer = new StarNodeComparer(c, center);
                diskLayouter.VjQP(comparer);
                diskLayouter.SY0A(true);
                IDataProvider original = c.ijb7(Wlql.LlqP);
                c.ujeh(Wlql.LlqP, new DefaultFallbackMap(original));
                diskLayouter.ApplyLayout(c);
                if (original != null)
                {
                    c.ujeh(Wlql.LlqP, original);
                }
                else
                {
                    c.Ijbk(Wlql.LlqP);
                }
                VlAI.blAz(c, true);
            }

            private static rAp6 FindCenter(LqyC graph)
            {
                // Picks the first node for which EApx() exceeds 1; if there is none, it falls back
                // to graph.aApH.
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    if (node.EApx() > 1)
                    {
                        return node;
                    }
                }
                return graph.aApH;
            }

            // Nested Types
            private class DefaultFallbackMap : DataProviderBase
            {
                // Fields
                private readonly IDataProvider inner;

                // Constructors
                internal DefaultFallbackMap(IDataProvider inner)
                {
                    this.inner = inner;
                }

                // Methods
                public override object Get(object c)
                {
                    // Nodes with no value, or with no inner provider at all, get Wlql.Alqj.
                    Wlql value = inner != null ? (Wlql)inner.Get(c) : null;
                    if (value != null)
                    {
                        return value;
                    }
                    return Wlql.Alqj;
                }
            }

            private class StarNodeComparer : IComparer<object>
            {
                // Fields
                private readonly LqyC graph;
                private readonly rAp6 center;
                private readonly IDataProvider order;

                // Constructors
                internal StarNodeComparer(LqyC graph, rAp6 center)
                {
                    this.graph = graph;
                    this.center = center;
                    IDataProvider orderData = graph.ijb7(ElHJ.QlHL);
                    order = HVts.a(graph, orderData);
                }

                // Methods
                private int CompareByOrder(object first, object second)
                {
                    // Without order data every pair ties here, so only size decides.
                    if (order != null)
                    {
                        return aA0I.a(order.GetInt(first), order.GetInt(second));
                    }
                    return 0;
                }

                private int CompareBySize(object first, object second)
                {
                    return aA0I.uA6H(GetSize((rAp6)first), GetSize((rAp6)second));
                }

                public virtual int Compare(object c, object d)
                {
                    // The hub sorts before every other node. Remaining pairs are ordered by the
                    // order data, and ties there fall back to node size.
                    if (c == (object)center)
                    {
                        return -1;
                    }
                    if (d == (object)center)
                    {
                        return 1;
                    }
                    int result = CompareByOrder(c, d);
                    if (result != 0)
                    {
                        return result;
                    }
                    return CompareBySize(c, d);
                }

                private double GetSize(rAp6 node)
                {
                    // Same size measure as NodeSizeMap: the larger of the rjam and Cjap values.
                    return Math.Max(graph.rjam(node), graph.Cjap(node));
                }
            }
        }

        private class StarSubstructureFinder : wVLo
        {
            // Fields
            private readonly IDataProvider marks;
            private readonly bool separateGroups;
            private static readonly object SharedGroup = new object();

            // Constructors
            public StarSubstructureFinder(IDataProvider marks, bool separateGroups)
            {
                this.marks = marks;
                this.separateGroups = separateGroups;
            }

            // Methods
            internal override bool MjWQ(rAp6 c)
            {
                // A node is accepted when there are no marks or it has no mark.
                return marks == null || marks.Get(c) == null;
            }

            internal override object NjXH(rAp6 c)
            {
                // When groups are not separated, every node returns one shared object, so all
                // nodes fall into a single group.
                if (!separateGroups)
                {
                    return SharedGroup;
                }
                return base.NjXH(c);
            }
        }

        private sealed class StarSubstructure
        {
            // Fields
            private readonly LqyC graph;
            private readonly Cqsf nodes;
            /// <summary>
            /// Edges with both ends inside the star, each listed once.
            /// </summary>
            internal readonly Phhn InnerEdges;
            private readonly rAp6 originalRoot;
            private readonly StarLayouter starLayouter;
            private readonly bool useDummyRoot;
            private chOO hider;
            private Bhm5 rootSize;
            private NqCc offsets;
            private rAp6 root;

            // Constructors
            internal StarSubstructure(LqyC graph, Cqsf nodes, bool useDummyRoot, StarLayouter starLayouter)
            {
                this.graph = graph;
                this.nodes = nodes;
                InnerEdges = new Phhn();
                root = FindRoot(nodes, InnerEdges);
                originalRoot = root;
                this.useDummyRoot = useDummyRoot;
                this.starLayouter = starLayouter;
            }

            // Methods
            internal void Prepare()
            {
                if (useDummyRoot)
                {
                    InsertDummyRoot(this);
                }
                hider = new chOO(graph);
                hider.bY6B();
                hider.vY6M(nodes, true);
                starLayouter.ApplyLayout(graph);
                vAxE bounds = CalculateBounds();
                offsets = uhOT.chOk();
                for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
                {
                    rAp6 node = nodeCursor.qjnJ;
                    fhpl location = graph.Oja1(node);
                    // Offsets are relative to the square's top-left corner, so Restore can rebuild
                    // the star from the root's position alone.
                    offsets.Set(node, new fhpl(location.X - bounds.X, location.Y - bounds.Y));
                }
                hider.xY6i();
                hider.xjbP(nodes);
                hider.gY6x(root, true);
                rootSize = graph.Hja9(root);
                graph.Mjem(root, bounds.Width, bounds.Height);
            }

            /// <summary>
            /// Builds a square centred on the root whose half side is the farthest corner of any
            /// node box or label box. A centre at (0,0) with a farthest corner at (3,4) gives
            /// radius 5 and the square (-5,-5,10,10).
            /// </summary>
            private vAxE CalculateBounds()
            {
                double radius = 0d;
                fhpl center = graph.JjK9(root);
                for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
                {
                    rAp6 node = nodeCursor.qjnJ;
                    fhpl[] corners = GetCorners(Wlql.hlqG(graph, node));
                    radius = Math.Max(radius, MaxDistance(center, corners));
                    if (starLayouter.ConsidersLabels())
                    {
                        gAYd[] labels = graph.Ej2R(node);
                        for (int index = 0; index < labels.Length; index++)
                        {
                            nhmK labelBox = labels[index].hjez.HjEM(labels[index].CjeS.lj5o, graph.yj2l(node), labels[index].djeQ);
                            radius = Math.Max(radius, MaxDistance(center, nhmK.uhmC(labelBox)));
                        }
                    }
                }
                return new vAxE(center.rhp3 - radius, center.LhpO - radius, 2d * radius, 2d * radius);
            }

            private static double MaxDistance(fhpl origin, fhpl[] points)
            {
                double distance = 0d;
                for (int index = 0; index < points.Length; index++)
                {
                    distance = Math.Max(distance, fhpl.Distance(origin, points[index]));
                }
                return distance;
            }

            internal void Restore()
            {
                // Restore without a prior Prepare throws.
                if (hider == null)
                {
                    throw new InvalidOperationException("Star-substructure cannot be un-prepared if hider is null.");
                }
                hider.xY6i();
                // Each member is placed at the root's Oja1 position plus its stored offset, so the
                // star follows wherever the main layout moved the collapsed root.
                fhpl origin = graph.Oja1(root);
                graph.Mjem(root, rootSize);
                for (gqJh nodeCursor = nodes.iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
                {
                    rAp6 node = nodeCursor.qjnJ;
                    fhpl offset = (fhpl)offsets.Get(node);
                    graph.Hje1(node, origin.X + offset.X, origin.Y + offset.Y);
                }
                if (useDummyRoot)
                {
                    RemoveDummyRoot(this);
                }
            }

            internal rAp6 GetRoot()
            {
                return root;
            }

            private static fhpl[] GetCorners(vAxE box)
            {
                return new fhpl[] { new fhpl(box.BAxN, box.cAx7), new fhpl(box.BAxN, box.cAx7 + box.rhmJ), new fhpl(box.BAxN + box.EhmX, box.cAx7 + box.rhmJ), new fhpl(box.BAxN + box.EhmX, box.cAx7) };
            }

            private static rAp6 FindRoot(Cqsf nodes, Phhn innerEdges)
            {
                rAp6 root = null;
                oqwb members = new oqwb((ICollection<object>)nodes);
                for (gqJh nodeCursor = nodes.iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
                {
                    rAp6 node = nodeCursor.qjnJ;
                    // Every edge is seen from both of its ends. An inner edge is kept only from
                    // the end with the smaller mApJ, so it is listed once. Edges leaving the star
                    // are allowed from only one node, which becomes the root; a second such node
                    // throws.
                    for (fqJR edgeCursor = node.QApv(); edgeCursor.vj5N(); edgeCursor.fj57())
                    {
                        zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                        rAp6 opposite = edge.jAye(node);
                        if (members.Contains(opposite))
                        {
                            if (node.mApJ() < opposite.mApJ())
                            {
                                innerEdges.Add(edge);
                            }
                        }
                        else if (root == null || root == node)
                        {
                            root = node;
                        }
                        else
                        {
                            throw new InvalidOperationException("Only root of star-substructure can contain an edge to a node outside the substructure.");
                        }
                    }
                }
                // A star needs at least two inner edges, which also lets the common-endpoint
                // lookup below work.
                if (innerEdges.Count < 2)
                {
                    throw new InvalidOperationException("Star-substructure has less than two edges.");
                }
                if (root == null)
                {
                    // With no outside edges, the root is the shared endpoint of the first two
                    // inner edges: A-B and A-C give A.
                    root = GetCommonNode(innerEdges.Vhha(), innerEdges.RhhD());
                }
                return root;
            }

            private static rAp6 GetCommonNode(zaldaNia.Algorithms.Edge first, zaldaNia.Algorithms.Edge second)
            {
                if (first.Source == second.Source || first.Source == second.Target)
                {
                    return first.Source;
                }
                if (first.Target == second.Source || first.Target == second.Target)
                {
                    return first.Target;
                }
                // Returns null when the two edges share no endpoint.
                return null;
            }

            private void ReplaceRoot(rAp6 oldRoot, rAp6 newRoot)
            {
                if (oldRoot == newRoot)
                {
                    return;
                }
                // Keeps the node set in step with the current root, so hiding and offsets cover
                // the dummy instead of the original hub.
                nodes.Remove(oldRoot);
                nodes.Add(newRoot);
                root = newRoot;
            }

            private static void InsertDummyRoot(StarSubstructure substructure)
            {
                LqyC graph = substructure.graph;
                rAp6 dummy = graph.tjbA();
                // The dummy is 1 by 1. Every inner edge has its original-root end moved to the
                // dummy; edges whose source is not the root get the dummy as their target.
                graph.Mjem(dummy, 1d, 1d);
                for (fqJR edgeCursor = substructure.InnerEdges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    if (edge.Source == substructure.originalRoot)
                    {
                        graph.xjbG(edge, dummy, edge.Target);
                    }
                    else
                    {
                        graph.xjbG(edge, edge.Source, dummy);
                    }
                }
                graph.fjbV(substructure.originalRoot, dummy);
                substructure.ReplaceRoot(substructure.originalRoot, dummy);
            }

            private static void RemoveDummyRoot(StarSubstructure substructure)
            {
                LqyC graph = substructure.graph;
                qqOh points = new qqOh();
                rAp6 dummy = substructure.root;
                // The dummy's centre is the single point handed to hjaE for each reattached edge.
                // The dummy is removed only after all edges have been moved back to the original
                // root.
                points.Add(graph.JjK9(dummy));
                for (fqJR edgeCursor = substructure.InnerEdges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    if (edge.Source == dummy)
                    {
                        graph.xjbG(edge, substructure.originalRoot, edge.Target);
                    }
                    else
                    {
                        graph.xjbG(edge, edge.Source, substructure.originalRoot);
                    }
                    VlAI.KlVH(graph, edge, true);
                    graph.hjaE(edge, points);
                }
                substructure.ReplaceRoot(dummy, substructure.originalRoot);
                graph.ejbq(dummy);
            }
        }
    }
}
