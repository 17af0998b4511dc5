/*
 * Finds graph items under a point and returns either the first match or a lazy sequence of
 * matches, checking candidates against an ordered array of item-type masks. Both paths take their
 * candidates from a G3Gs source. Unless it is replaced, a() creates that source through c() as a
 * DefaultHitEnumerator over every item kind. Each candidate goes through IsMatch, which may swap a
 * node or edge for a port or bend hit on it. Candidates are scanned once per mask in array order,
 * so earlier masks win. HitTestContext wraps a context and falls back to canvas values for what
 * the wrapped context lacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs {
    internal class GraphHitTester : XVLx {
        /// <summary>
        /// Candidate source, created on first use by a() and replaceable through a(value).
        /// Assigning null makes the next a() call build a fresh one through c().
        /// </summary>
        private G3Gs<GxZi> enumerator;

        public GraphHitTester() {}

        public GraphHitTester([Fxfb] ox6I graph) : base(graph) {}

        public GraphHitTester([Fxfb] U3Bf owner, [Fxfb] ox6I graph) : base(owner, graph) {}

        /// <summary>
        /// Creates the candidate source through c() only on first use, then returns the same
        /// instance until a(value) replaces it.
        /// </summary>
        public G3Gs<GxZi> a() {
            if (enumerator == null) {
                enumerator = c();
            }

            return enumerator;
        }

        public void a(G3Gs<GxZi> value) {
            enumerator = value;
        }

        [CanBeNull]
        public virtual GxZi a(PointD location, [Fxfb] GraphItemTypes[] types, [CanBeNull] Predicate<GxZi> filter, ex9E context) {
            IEnumerator<GxZi> hits = a().d0Ox(context, location).GetEnumerator();
            // IsMatch gets this wrapper rather than the raw context. Because the wrapper is never
            // null, the port and bend probes in IsMatch always run on this path.
            GraphHitTester.HitTestContext hitContext = CreateContext();
            GraphItemTypes[] typeArray = types;

            for(int i = 0; i < typeArray.Length; ++i) {
                GraphItemTypes type = typeArray[i];
                // Rewinds the candidates so that each mask scans the full list from the start.
                hits.Reset();
                while(hits.MoveNext()) {
                    GxZi item = hits.Current;
                    // IsMatch may overwrite item with a port or bend found on it, and both the
                    // filter and the return value use that replacement.
                    if (IsMatch(item, type, location, ref item, hitContext) && (filter == null || filter(item))) {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps the value of q() so that lookups and scale values can fall back to the canvas
        /// context.
        /// </summary>
        internal GraphHitTester.HitTestContext CreateContext() {
            return new GraphHitTester.HitTestContext(q());
        }

        [Fxfb]
        public virtual IEnumerable<GxZi> b(PointD location, GraphItemTypes[] types, [CanBeNull] Predicate<GxZi> filter, [Fxfb] ex9E context) {
            return new GraphHitTester.HitEnumerable(this, location, types, filter, context);
        }

        /// <summary>
        /// Decides whether an item satisfies one mask, and may redirect the hit through the ref
        /// parameter. For a node with types = Node|Port, a port found under the point replaces the
        /// node and is returned as a match. If no port is found, the node still matches because
        /// Node is set. With types = Port alone and no port under the point, the node is rejected.
        /// </summary>
        private static bool IsMatch(GxZi item, GraphItemTypes types, PointD location, ref GxZi hit, ex9E context) {
            // A mask that contains every All bit accepts any candidate unchanged, skipping the
            // port and bend probes.
            if ((types & GraphItemTypes.All) == GraphItemTypes.All) {
                return true;
            }

            if (item is INode) {
                // The port probe needs both the Port bit and a context, and runs only if the node
                // provides a pxsd.
                if ((types & GraphItemTypes.Port) == GraphItemTypes.Port && context != null) {
                    pxsd portHitTester = ((INode) item).Lookup(typeof(pxsd)) as pxsd;
                    if (portHitTester != null) {
                        YxZ2 port = portHitTester.I04O(context, location);
                        if (port != null) {
                            hit = port;
                            return true;
                        }
                    }
                }

                // Reached when no port was found, or when no port probe ran.
                return (types & GraphItemTypes.Node) == GraphItemTypes.Node;
            }

            if (item is txO9) {
                // Mirrors the node case. An edge offering a TxDp can hand back a bend under the
                // point in place of the edge.
                if ((types & GraphItemTypes.Bend) == GraphItemTypes.Bend && context != null) {
                    TxDp bendHitTester = ((txO9) item).Lookup(typeof(TxDp)) as TxDp;
                    if (bendHitTester != null) {
                        WxLX bend = bendHitTester.R04g(context, location);
                        if (bend != null) {
                            hit = bend;
                            return true;
                        }
                    }
                }

                return (types & GraphItemTypes.Edge) == GraphItemTypes.Edge;
            }

            // Labels are classified by their owner's kind. A label whose owner is none of the
            // three kinds matches only an All mask.
            if (item is sxyv) {
                sxyv label = (sxyv) item;
                if (label.Owner is INode) {
                    return (types & GraphItemTypes.NodeLabel) == GraphItemTypes.NodeLabel;
                }

                if (label.Owner is txO9) {
                    return (types & GraphItemTypes.EdgeLabel) == GraphItemTypes.EdgeLabel;
                }

                if (label.Owner is YxZ2) {
                    return (types & GraphItemTypes.PortLabel) == GraphItemTypes.PortLabel;
                }

                return false;
            }

            if (item is YxZ2) {
                return (types & GraphItemTypes.Port) == GraphItemTypes.Port;
            }

            if (item is WxLX) {
                return (types & GraphItemTypes.Bend) == GraphItemTypes.Bend;
            }

            // Any other kind of item is accepted only by an All mask, which was handled above.
            return false;
        }

        [Fxfb]
        protected virtual G3Gs<GxZi> c() {
            return new GraphHitTester.DefaultHitEnumerator(this, GraphItemTypes.All);
        }

        /// <summary>
        /// Captures the query arguments so that each GetEnumerator call starts a new, independent
        /// pass.
        /// </summary>
        internal sealed class HitEnumerable : IEnumerable<GxZi>, IEnumerable {
            private readonly GraphHitTester tester;

            private readonly PointD location;

            private readonly GraphItemTypes[] types;

            private readonly Predicate<GxZi> filter;

            private readonly ex9E context;

            public HitEnumerable(GraphHitTester tester, PointD location, GraphItemTypes[] types, Predicate<GxZi> filter, ex9E context) {
                this.tester = tester;
                this.location = location;
                this.types = types;
                this.filter = filter;
                this.context = context;
            }

            IEnumerator IEnumerable.GetEnumerator() {
                return GetEnumerator();
            }

            public IEnumerator<GxZi> GetEnumerator() {
                return new GraphHitTester.HitEnumerable.Enumerator(this.tester.a().d0Ox(this.context, this.location).GetEnumerator(), this.location, this.types, this.filter, this.context);
            }

            /// <summary>
            /// Walks the candidates once per mask, advancing to the next mask when the current pass
            /// runs out.
            /// </summary>
            internal class Enumerator : IEnumerator<GxZi>, IEnumerator, IDisposable {
                private readonly IEnumerator<GxZi> source;

                private readonly PointD location;

                private readonly Predicate<GxZi> filter;

                private GxZi current;

                /// <summary>
                /// Iterates the masks array. Its current value is copied into currentType on each
                /// advance.
                /// </summary>
                private readonly IEnumerator typeEnumerator;

                /// <summary>
                /// None means the masks array was empty, which makes the first MoveNext return
                /// false.
                /// </summary>
                private GraphItemTypes currentType;

                private readonly ex9E context;

                public Enumerator(IEnumerator<GxZi> source, PointD location, GraphItemTypes[] types, Predicate<GxZi> filter, ex9E context) {
                    this.source = source;
                    this.location = location;
                    this.filter = filter;
                    this.typeEnumerator = types.GetEnumerator();
                    if (this.typeEnumerator.MoveNext()) {
                        this.currentType = (GraphItemTypes) this.typeEnumerator.Current;
                    } else {
                        this.currentType = GraphItemTypes.None;
                    }

                    this.context = context;
                }

                public void Dispose() {
                    this.source.Dispose();
                }

                /// <summary>
                /// With masks {Node, Port}, the loop first yields the Node matches. When the source
                /// is exhausted, it resets the source, switches to Port, and recurses once to
                /// continue. It returns false after the last mask. A mask that is itself None is
                /// skipped, because it sends control straight back into the advance branch.
                /// </summary>
                public bool MoveNext() {
                    while(true) {
                        if (this.currentType == GraphItemTypes.None || !this.source.MoveNext()) {
                            if (!this.typeEnumerator.MoveNext()) {
                                return false;
                            }

                            // The source must restart so the new mask sees every candidate, not
                            // just those left over after the previous pass.
                            this.source.Reset();
                            this.currentType = (GraphItemTypes) this.typeEnumerator.Current;
                            return MoveNext();
                        }

                        GxZi item = this.source.Current;
                        // As in the single-hit method, item may be replaced by a port or bend
                        // before the filter and Current see it.
                        if (!GraphHitTester.IsMatch(item, this.currentType, this.location, ref item, this.context)) {
                            continue;
                        }

                        if (this.filter != null) {
                            if (!this.filter(item)) {
                                continue;
                            }
                        }

                        this.current = item;
                        return true;
                    }
                }

                /// <summary>
                /// Restores the state right after construction: the source is rewound and the first
                /// mask is selected again, or None if there are no masks.
                /// </summary>
                public void Reset() {
                    this.source.Reset();
                    this.typeEnumerator.Reset();
                    if (this.typeEnumerator.MoveNext()) {
                        this.currentType = (GraphItemTypes) this.typeEnumerator.Current;
                    } else {
                        this.currentType = GraphItemTypes.None;
                    }
                }

                public GxZi Current {
                    get {
                        return this.current;
                    }
                }

                object IEnumerator.Current {
                    get {
                        return this.current;
                    }
                }
            }
        }

        /// <summary>
        /// Collects candidates by testing every item of the requested kinds against the location,
        /// unless a custom source can be found through the context.
        /// </summary>
        private class DefaultHitEnumerator : G3Gs<GxZi> {
            private readonly GraphHitTester tester;

            private readonly GraphItemTypes types;

            public DefaultHitEnumerator(GraphHitTester tester, GraphItemTypes types) {
                this.tester = tester;
                this.types = types;
            }

            public IEnumerable<GxZi> d0Ox(ex9E context, PointD location) {
                // If PxaH.TxaJ yields a G3Gs for this context, that source is used instead and no
                // collection happens here.
                G3Gs<GxZi> customEnumerator = PxaH.TxaJ<G3Gs<GxZi>>(context);
                return customEnumerator != null ? customEnumerator.d0Ox(context, location) : this.CollectHits(location, context);
            }

            /// <summary>
            /// Builds the result list in a fixed order: nodes, then edges with their bends, then
            /// ports, node labels, edge labels, port labels and bends. The Contains checks keep
            /// each item to one entry.
            /// </summary>
            private IEnumerable<GxZi> CollectHits(PointD location, ex9E context) {
                List<GxZi> hits = new List<GxZi>();
                ox6I graph = this.tester.v();
                GraphItemTypes types = this.types;
                if ((types & GraphItemTypes.Node) == GraphItemTypes.Node) {
                    IEnumerable<INode> nodes;
                    // Nodes come from Rxz5(null) when CxzK() is true for this graph, and otherwise
                    // from bS6c.
                    if (zxzq.yxzO(graph).CxzK()) {
                        nodes = zxzq.yxzO(graph).Rxz5(null);
                    } else {
                        nodes = graph.bS6c;
                    }

                    this.AddHits<GxZi>(location, nodes, hits, context);
                }

                // Edges are tested only when r() is non-null, which matches the guard inside
                // AddHits.
                if ((types & GraphItemTypes.Edge) == GraphItemTypes.Edge && this.tester.r() != null) {
                    double radius = context.R0Zr;
                    using(IEnumerator<txO9> edges = graph.VSok.GetEnumerator()) {
                        while(edges.MoveNext()) {
                            txO9 edge = edges.Current;
                            ix1k hitTestable = edge.Lookup(typeof(ix1k)) as ix1k;
                            if (hitTestable != null) {
                                if (hitTestable.IsHit(context, location)) {
                                    hits.Add(edge);
                                }
                            }

                            // With Bend requested, bends are reported here and again in the Bend
                            // step below; a bend already in the result is not added again.
                            if ((types & GraphItemTypes.Bend) == GraphItemTypes.Bend) {
                                TxDp bendHitTester = edge.Lookup(typeof(TxDp)) as TxDp;
                                if (bendHitTester != null) {
                                    WxLX bend = bendHitTester.R04g(context, location);
                                    if (bend != null && !hits.Contains(bend)) {
                                        hits.Add(bend);
                                    }
                                }

                                IEnumerator<WxLX> bends = edge.Bends.GetEnumerator();

                                try {
                                    while(bends.MoveNext()) {
                                        WxLX bend = bends.Current;
                                        // A bend is added when AxyR, given the bend's converted
                                        // location and the context's R0Zr value, returns true.
                                        if (location.AxyR(cxou.Ux5E(bend.Location), radius) && !hits.Contains(bend)) {
                                            hits.Add(bend);
                                        }
                                    }
                                } finally {
                                    if (bends != null) {
                                        bends.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }

                // Ports and the three label kinds are each taken from Xx6i.yxv6 for the matching
                // mask and tested through AddHits.
                if ((types & GraphItemTypes.Port) == GraphItemTypes.Port) {
                    this.AddHits<GxZi>(location, Xx6i.yxv6(graph, GraphItemTypes.Port), hits, context);
                }

                if ((types & GraphItemTypes.NodeLabel) == GraphItemTypes.NodeLabel) {
                    this.AddHits<GxZi>(location, Xx6i.yxv6(graph, GraphItemTypes.NodeLabel), hits, context);
                }

                if ((types & GraphItemTypes.EdgeLabel) == GraphItemTypes.EdgeLabel) {
                    this.AddHits<GxZi>(location, Xx6i.yxv6(graph, GraphItemTypes.EdgeLabel), hits, context);
                }

                if ((types & GraphItemTypes.PortLabel) == GraphItemTypes.PortLabel) {
                    this.AddHits<GxZi>(location, Xx6i.yxv6(graph, GraphItemTypes.PortLabel), hits, context);
                }

                if ((types & GraphItemTypes.Bend) == GraphItemTypes.Bend) {
                    double radius = context.R0Zr;
                    using(IEnumerator<txO9> edges = graph.VSok.GetEnumerator()) {
                        while(edges.MoveNext()) {
                            txO9 edge = edges.Current;
                            // Bends are tested both through their own ix1k lookup and by the
                            // radius check below; a bend already in the result is skipped.
                            this.AddHits<GxZi>(location, edge.Bends, hits, context);
                            IEnumerator<WxLX> bends = edge.Bends.GetEnumerator();

                            try {
                                while(bends.MoveNext()) {
                                    WxLX bend = bends.Current;
                                    if (location.AxyR(cxou.Ux5E(bend.Location), radius) && !hits.Contains(bend)) {
                                        hits.Add(bend);
                                    }
                                }
                            } finally {
                                if (bends != null) {
                                    bends.Dispose();
                                }
                            }
                        }
                    }
                }

                return hits;
            }

            /// <summary>
            /// Adds each item whose ix1k reports a hit at the location, skipping items without an
            /// ix1k and items already in the list. It adds nothing when r() is null.
            /// </summary>
            private void AddHits<T>(PointD location, IEnumerable<T> items, ICollection<T> hits, ex9E context) where T : class, GxZi {
                if (this.tester.r() != null) {
                    using(IEnumerator<T> enumerator = items.GetEnumerator()) {
                        while(enumerator.MoveNext()) {
                            T item = enumerator.Current;
                            ix1k hitTestable = item.Lookup(typeof(ix1k)) as ix1k;
                            if (hitTestable != null) {
                                if (hitTestable.IsHit(context, location) && !hits.Contains(item)) {
                                    hits.Add(item);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps a context. Lookups and the scale values fall back to the canvas's own context when
        /// the wrapped one does not provide them.
        /// </summary>
        internal sealed class HitTestContext : ex9E, rxOl, VxaX {
            [Fxfb] private readonly ex9E innerContext;

            public HitTestContext([Fxfb] ex9E innerContext) {
                this.innerContext = innerContext;
            }

            /// <summary>
            /// Resolution order: ex9E returns the wrapper itself, qx6N returns C0yJ, then the
            /// wrapped context's Lookup is tried, and finally the canvas context when Q0Zo is set.
            /// Otherwise the result is null.
            /// </summary>
            public object Lookup(Type type) {
                if (type == typeof(ex9E)) {
                    return this;
                }

                if (type == typeof(qx6N)) {
                    return this.innerContext.C0yJ;
                }

                object result = this.innerContext.Lookup(type);
                if (result != null) {
                    return result;
                }

                return this.innerContext.Q0Zo == null ? null : this.innerContext.Q0Zo.CanvasContext.Lookup(type);
            }

            public double j0yN() {
                // Returns 1.0 when the wrapped context has no Q0Zo, and otherwise returns the
                // canvas context's B0Zl.
                return this.innerContext.Q0Zo == null ? 1.0 : this.innerContext.Q0Zo.CanvasContext.B0Zl;
            }

            public double a0yi() {
                // Returns 3.0 when the wrapped context has no Q0Zo, and otherwise returns the
                // canvas context's R0Zr.
                return this.innerContext.Q0Zo == null ? 3.0 : this.innerContext.Q0Zo.CanvasContext.R0Zr;
            }

            public zaldaNia.Controls.CanvasControl P0yI() {
                return this.innerContext.Q0Zo;
            }

            public qx6N Y0y1() {
                return this.innerContext.C0yJ;
            }
        }
    }
}
