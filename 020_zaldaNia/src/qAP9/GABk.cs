/*
 * Holds the settings, maps and helpers shared by one layout run over a graph. The constructor
 * reads every setting from VlF2 once and allocates node and edge maps on the graph. It also swaps
 * the graph's edge layout descriptor provider for a wrapper that layers locally set descriptors
 * under the original ones. Other code reads settings through the one-letter accessors, and
 * per-node styles, comparers and per-edge descriptors through lookups that fall back to defaults.
 * The final a() undoes the provider swap and releases the maps, so the context must not be used
 * after it.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    internal class GABk
    {
        /// <summary>
        /// Node geometry cache: only a(node, geometry) fills it, b(node) reads it, and a() releases
        /// it.
        /// </summary>
        private readonly NqCc nodeGeometries;
        /// <summary>
        /// Stays null when the graph has no provider under Ulh1.Wlhm; g() then returns null and a()
        /// skips it. secondKeyState does the same with Ulh1.Rlhp and h().
        /// </summary>
        private readonly gqDh firstKeyState;
        private readonly gqDh secondKeyState;
        private readonly LqyC layoutGraph;
        private readonly NqCc nodeMap;
        private readonly XqXT secondEdgeMap;
        private readonly mlF1 defaultRoutingStyle;
        private readonly IComparer<object> defaultComparer;
        private readonly NAB6 orientationSupport;
        /// <summary>
        /// Fixed at 2.0 rather than taken from the layout settings.
        /// </summary>
        private readonly double borderOffset;
        private readonly XqXT edgeMap;
        private readonly EdgeLayoutDescriptor defaultEdgeLayoutDescriptor;
        private readonly double horizontalMargin;
        private readonly double verticalMargin;
        private readonly double labelMargin;
        private readonly bool considerHierarchy;
        private readonly double minimumEdgeDistance;
        private readonly IA6J portContext;
        private readonly bool cornerRouting;
        private readonly sbyte placementMode;
        private readonly double expansionFactor;
        private readonly double edgeSpacing;
        private readonly double minimumBorderDistance;
        /// <summary>
        /// Whatever the graph held under VlF2.alFi before the constructor replaced it; null means
        /// a() removes the key instead of restoring it.
        /// </summary>
        private readonly IDataProvider originalEdgeLayoutProvider;
        /// <summary>
        /// Descriptors stored by a(edge, descriptor); the wrapper provider reads them only as a
        /// fallback.
        /// </summary>
        private readonly XqXT edgeLayoutDescriptors;
        /// <summary>
        /// The only mutable field, assigned through the internal a(provider) and read through v().
        /// </summary>
        private IDataProvider nodeGeometryProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="GABk"/> class.
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="layoutInfo">the layout settings.</param>
        public GABk(LqyC graph, VlF2 layoutInfo)
        {
            layoutGraph = graph;
            edgeMap = graph.Cjb0();
            nodeGeometries = graph.IjbT();
            nodeMap = graph.IjbT();
            secondEdgeMap = graph.Cjb0();
            borderOffset = 2.0;
            orientationSupport = new SideAdjustingOrientationSupport();
            // The port context receives this before the settings below are assigned.
            portContext = new IA6J(graph, this);

            defaultRoutingStyle = layoutInfo.Wj4X;
            defaultComparer = layoutInfo.qj4C;
            placementMode = (sbyte) layoutInfo.Wj7h();
            expansionFactor = layoutInfo.Ejzg();
            minimumBorderDistance = layoutInfo.Ojyq();
            edgeSpacing = layoutInfo.Sj7G();

            if (graph.ijb7(Ulh1.Wlhm) != null)
            {
                firstKeyState = gqDh.b(graph, Ulh1.Wlhm);
            }
            else
            {
                firstKeyState = null;
            }

            if (graph.ijb7(Ulh1.Rlhp) != null)
            {
                secondKeyState = gqDh.b(graph, Ulh1.Rlhp);
            }
            else
            {
                secondKeyState = null;
            }

            // The original provider must be read before the wrapper is registered below. Reading
            // it afterwards would make the wrapper's Get fall back to itself without end.
            originalEdgeLayoutProvider = graph.ijb7(VlF2.alFi);
            edgeLayoutDescriptors = uhOT.ahOd();
            graph.ujeh(VlF2.alFi, new EdgeLayoutDescriptorProvider(this));
            defaultEdgeLayoutDescriptor = layoutInfo.PjkT;

            horizontalMargin = layoutInfo.YjXq();
            verticalMargin = layoutInfo.Ojky();
            labelMargin = layoutInfo.KjNz();
            minimumEdgeDistance = layoutInfo.BjZK;

            cornerRouting = layoutInfo.CjMj();
            considerHierarchy = layoutInfo.Ejkv();
        }

        public virtual zaldaNia.Algorithms.Edge a(zaldaNia.Algorithms.Edge edge)
        {
            // Delegates to the port context, so the result depends entirely on IA6J.b.
            return o().b(edge);
        }

        /// <summary>
        /// Creates the geometry of a node.
        /// </summary>
        public virtual DAEp a(rAp6 node)
        {
            LqyC graph = this.b();
            DAEp geometry = new DAEp();
            geometry.a(graph.QjaU(node));
            // The builder receives this context's nodeMap and secondEdgeMap, not the geometry
            // cache.
            IAEV builder = new IAEV(node, graph, this.c(), this.d());
            // Corner routing gates the first builder step; the second depends only on the graph.
            // The new geometry is not cached here; callers store it with a(node, geometry).
            if (this.p())
            {
                builder.a(geometry);
            }

            if (Wlql.nlqh(graph))
            {
                builder.b(geometry);
            }

            return geometry;
        }

        /// <summary>
        /// Returns the stored geometry of a node or creates one.
        /// </summary>
        public virtual DAEp b(rAp6 node)
        {
            DAEp result = (DAEp) this.nodeGeometries.Get(node);
            if (result != null)
            {
                return result;
            }

            // Needs a provider under pAvI.HAvf with an entry for every node that has no cached
            // geometry. When info.a() is 0, the geometry is built from the edge that
            // info.b().MApN(info.c()) returns; any other value yields an empty DAEp. Neither
            // result is cached.
            NA6v info = (NA6v) node.Graph.ijb7(pAvI.HAvf).Get(node);
            if (info.a() == 0)
            {
                zaldaNia.Algorithms.Edge edge = info.b().MApN(info.c());
                return new DAEp(this.b(), edge);
            }

            return new DAEp();
        }

        /// <summary>
        /// Sets the geometry for a node.
        /// </summary>
        public virtual void a(rAp6 node, DAEp geometry)
        {
            nodeGeometries.Set(node, geometry);
        }

        /// <summary>
        /// Restores the graph's original data and disposes the maps of this context.
        /// </summary>
        public virtual void a()
        {
            // The port context and the key states are wound down first, then the edge descriptor
            // provider is put back, then the maps are released.
            portContext.f();
            if (firstKeyState != null)
            {
                firstKeyState.e();
            }

            if (secondKeyState != null)
            {
                secondKeyState.e();
            }

            if (originalEdgeLayoutProvider != null)
            {
                layoutGraph.ujeh(VlF2.alFi, originalEdgeLayoutProvider);
            }
            else
            {
                layoutGraph.Ijbk(VlF2.alFi);
            }

            // Node maps from IjbT go back through Djb6 and edge maps from Cjb0 through Fjbv,
            // matching how the constructor created them.
            layoutGraph.Djb6(nodeGeometries);
            layoutGraph.Djb6(nodeMap);
            layoutGraph.Fjbv(secondEdgeMap);
            layoutGraph.Fjbv(edgeMap);
        }

        public virtual LqyC b()
        {
            return layoutGraph;
        }

        public virtual NqCc c()
        {
            return nodeMap;
        }

        public virtual XqXT d()
        {
            return secondEdgeMap;
        }

        /// <summary>
        /// Gets the routing style of a node, falling back to the default.
        /// </summary>
        public virtual mlF1 c(rAp6 node)
        {
            IDataProvider dataProvider = layoutGraph.ijb7(VlF2.GlFN);
            if (dataProvider == null)
            {
                return defaultRoutingStyle;
            }

            // Both a missing provider and a null entry for the node yield the default style.
            return dataProvider.Get(node) == null ? defaultRoutingStyle : (mlF1) dataProvider.Get(node);
        }

        public virtual NAB6 e()
        {
            return orientationSupport;
        }

        public virtual double f()
        {
            return borderOffset;
        }

        public virtual IDataAcceptor g()
        {
            // Both accessors return null when no key state was created; otherwise the state's d()
            // value is cast to CAMh.
            return firstKeyState == null ? null : (CAMh) firstKeyState.d();
        }

        public virtual IDataAcceptor h()
        {
            return secondKeyState == null ? null : (CAMh) secondKeyState.d();
        }

        public virtual XqXT i()
        {
            return edgeMap;
        }

        /// <summary>
        /// Gets the layout descriptor of an edge, falling back to the default.
        /// </summary>
        public virtual EdgeLayoutDescriptor b(zaldaNia.Algorithms.Edge edge)
        {
            // While the context lives, this provider is normally the wrapper, so a non-null value
            // from the original provider wins over one set with a(edge, descriptor).
            IDataProvider dataProvider = layoutGraph.ijb7(VlF2.alFi);
            if (dataProvider == null)
            {
                return defaultEdgeLayoutDescriptor;
            }

            return dataProvider.Get(edge) == null ? defaultEdgeLayoutDescriptor : (EdgeLayoutDescriptor) dataProvider.Get(edge);
        }

        /// <summary>
        /// Sets the layout descriptor for an edge.
        /// </summary>
        public virtual void a(zaldaNia.Algorithms.Edge edge, EdgeLayoutDescriptor descriptor)
        {
            // Only visible through b(edge) when the original provider has nothing for this edge.
            edgeLayoutDescriptors.Set(edge, descriptor);
        }

        /// <summary>
        /// Gets the comparer of a node, falling back to the default.
        /// </summary>
        public virtual IComparer<object> d(rAp6 node)
        {
            IDataProvider dataProvider = layoutGraph.ijb7(VlF2.qlFM);
            if (dataProvider == null)
            {
                return defaultComparer;
            }

            return (dataProvider.Get(node) == null)
                ? this.defaultComparer
                : (IComparer<object>)dataProvider.Get(node);
        }


        public virtual double j()
        {
            return horizontalMargin;
        }

        public virtual double k()
        {
            return verticalMargin;
        }

        public virtual double l()
        {
            return labelMargin;
        }

        public virtual bool m()
        {
            return considerHierarchy;
        }

        public virtual double n()
        {
            return minimumEdgeDistance;
        }

        public virtual IA6J o()
        {
            return portContext;
        }

        public virtual bool p()
        {
            return cornerRouting;
        }

        public virtual sbyte q()
        {
            return placementMode;
        }

        public virtual double r()
        {
            return expansionFactor;
        }

        public virtual double s()
        {
            // For example, an edgeSpacing of 10 gives 10 / 2 × 1.414 ≈ 7.07.
            return edgeSpacing / 2.0 * Sqrt2;
        }

        public virtual double t()
        {
            return minimumBorderDistance;
        }

        public virtual bool e(rAp6 node)
        {
            mlF1 style = this.c(node);
            // Any style that is not a vlFP counts as true; a vlFP counts only when its Djw6 equals
            // 1.
            return !(style is vlFP) || ((vlFP) style).Djw6 == (SlFF) 1;
        }

        public virtual bool f(rAp6 node)
        {
            mlF1 style = this.c(node);
            // Unlike e(node), a style that is not a vlFP yields false here.
            return style is vlFP && a((vlFP) style);
        }

        public virtual bool a(vlFP style)
        {
            return style.Sjzu() == (UlF0) 1;
        }

        public virtual bool u()
        {
            // True only for placement mode 1.
            return this.q() == 1;
        }

        internal virtual void a(IDataProvider provider)
        {
            nodeGeometryProvider = provider;
        }

        internal virtual IDataProvider v()
        {
            return nodeGeometryProvider;
        }

        /// <summary>
        /// Derives layout descriptors for all edges of the given list from the descriptor of <c>edge</c>.
        /// </summary>
        public virtual void a(zaldaNia.Algorithms.Edge edge, Phhn edges)
        {
            // The descriptor of edge is read once before the loop, so descriptors stored for list
            // members during the loop do not change the values copied to later members.
            EdgeLayoutDescriptor descriptor = this.b(edge);
            fqJR cursor = edges.thhs();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge current = cursor.SjnK;
                this.a(edge, descriptor, current);
                cursor.fj57();
            }
        }

        /// <summary>
        /// Sets a layout descriptor for <c>target</c> derived from <c>descriptor</c>.
        /// </summary>
        public virtual void a(zaldaNia.Algorithms.Edge edge, EdgeLayoutDescriptor descriptor, zaldaNia.Algorithms.Edge target)
        {
            double sourceValue;
            double targetValue;
            rAp6 source = target.Source;
            rAp6 targetNode = target.Target;
            // The source-end value is taken from the descriptor when target shares edge's source
            // node. Otherwise it is taken only when portContext.d(source) holds and source.YAp5()
            // is 2, else it is 0.0. For example, a target from a different source whose YAp5() is
            // 1 gets 0.0. The target end follows the same rule with portContext.c and XApW().
            if (source.Equals(edge.Source))
            {
                sourceValue = descriptor.ljNy();
            }
            else
            {
                sourceValue = (!portContext.d(source)) ? 0.0 : ((source.YAp5() != 2) ? 0.0 : descriptor.ljNy());
            }

            if (targetNode.Equals(edge.Target))
            {
                targetValue = descriptor.ajN4();
            }
            else
            {
                targetValue = (!portContext.c(targetNode)) ? 0.0 : ((targetNode.XApW() != 2) ? 0.0 : descriptor.ajN4());
            }

            // The two end values are set on the object that YjbH returns, and that object is
            // stored for target through the local map.
            EdgeLayoutDescriptor copy = descriptor.YjbH();
            copy.OjNS(sourceValue);
            copy.IjNQ(targetValue);
            this.a(target, copy);
        }

        /// <summary>
        /// Used only by s().
        /// </summary>
        private static readonly double Sqrt2 = Math.Sqrt(2.0);

        private sealed class EdgeLayoutDescriptorProvider : DataProviderBase
        {
            private readonly GABk owner;

            public EdgeLayoutDescriptorProvider(GABk owner)
            {
                this.owner = owner;
            }

            public override object Get(object key)
            {
                // A non-null value from the original provider takes precedence; otherwise the
                // descriptor set through a(edge, descriptor) is returned, or null if none was set.
                if (owner.originalEdgeLayoutProvider != null && owner.originalEdgeLayoutProvider.Get(key) != null)
                {
                    return owner.originalEdgeLayoutProvider.Get(key);
                }

                return owner.edgeLayoutDescriptors.Get(key);
            }
        }

        private class SideAdjustingOrientationSupport : NAB6
        {
            protected override YlRY RjMg(YlRY ambiguous)
            {
                // After the base conversion, the converted descriptor's pjfl value is replaced
                // with 1 when AjfM holds, or with 2 when sjf7 holds. All other descriptors keep
                // the base result.
                YlRY descriptor = base.RjMg(ambiguous);
                if (descriptor.AjfM())
                {
                    descriptor.pjfl((DqQL) 1);
                }
                else if (descriptor.sjf7())
                {
                    descriptor.pjfl((DqQL) 2);
                }

                return descriptor;
            }
        }
    }
}
