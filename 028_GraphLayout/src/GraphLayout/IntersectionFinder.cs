/*
 * Finds pairs of graph items that intersect by running a candidate search on a layout adapter of
 * the graph and then filtering the candidates. FindCore first narrows the graph to the
 * AffectedNodes and AffectedEdges filters, adapts it, and optionally registers the AffectedItems
 * filter as a data provider. QwPw.VwPx returns candidates in layout-graph terms, guided by
 * SearchFlags and the collected affected items. Each candidate is mapped back to its original
 * items and kept only if the relevance check for its kind and the outline test both pass. Find and
 * FindAsync share FindCore, and the properties set before a run decide what it reports.
 */
namespace GraphLayout
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using AlgorithmCore;
    using GraphCore;
    using Edge = zaldaNia.Algorithms.Edge;
    using GraphItemTypes = zaldaNia.Graph.GraphItemTypes;
    using INode = zaldaNia.Graph.INode;
    using PointD = zaldaNia.Geometry.PointD;
    using PolylineEdgeStyle = zaldaNia.Graph.Styles.PolylineEdgeStyle;

    /// <summary>
    /// Finds the pairs of graph items that intersect each other.
    /// </summary>
    public class IntersectionFinder
    {
        /// <summary>
        /// FindCore registers the AffectedItems filter on the adapter under this key, and
        /// CollectAffectedItems reads the provider back with it, so both sides must use this single
        /// instance.
        /// </summary>
        [NotNull]
        private static readonly NciS<IntersectionFinder> AffectedItemsKey = new NciS<IntersectionFinder>(typeof(IntersectionFinder), "Intersections", "AffectedItemsDpKey");

        /// <summary>
        /// Bit flags: in the relevance checks, a set flag keeps the matching pair kind without the
        /// ownership and Sxz4 tests.
        /// </summary>
        private GraphItemTypes itemTypes;
        /// <summary>
        /// When false, OutlinesIntersect accepts every relevant candidate without building any
        /// outline.
        /// </summary>
        private bool checkOrientation;
        /// <summary>
        /// Passed unchanged to QwPw.VwPx when the candidates are collected.
        /// </summary>
        private TcuH searchFlags;
        /// <summary>
        /// Filled lazily by the AffectedItems getter, which FindCore always calls, so this field is
        /// never null during a run.
        /// </summary>
        private ItemFilter<GraphElement> affectedItems;
        /// <summary>
        /// CreateFilteredGraph reads this field directly, so a null field and a filter with no
        /// filters both leave nodes unfiltered.
        /// </summary>
        private ItemFilter<INode> affectedNodes;
        /// <summary>
        /// Read directly by CreateFilteredGraph, like affectedNodes; null means edges are not
        /// filtered.
        /// </summary>
        private ItemFilter<IEdge> affectedEdges;

        /// <summary>
        /// Sets the same defaults that the DefaultValue attributes on the properties declare.
        /// </summary>
        public IntersectionFinder()
        {
            CheckOrientation = true;
            ItemTypes = GraphItemTypes.None;
            SearchFlags = TcuH.All;
        }

        /// <summary>
        /// Returns the intersections in the given <paramref name="graph"/>.
        /// </summary>
        [NotNull]
        public IntersectionResult Find([NotNull] IGraph graph)
        {
            // Runs the whole search on the calling thread.
            return FindCore(graph);
        }

        /// <summary>
        /// Returns a task that computes the intersections in the given <paramref name="graph"/>.
        /// </summary>
        [NotNull]
        public Task<IntersectionResult> FindAsync([NotNull] IGraph graph)
        {
            // The lambda calls FindCore, so the properties are read when the task body runs, not
            // when FindAsync is called.
            return TaskRunner<IntersectionResult>.CVyG(() => FindCore(graph));
        }

        private IntersectionResult FindCore(IGraph graph)
        {
            try
            {
                // Either a filtering wrapper or the graph itself; only a wrapper is disposed after
                // the search.
                IGraph filteredGraph = CreateFilteredGraph(graph);
                // Every label is given the constant placement mode Scaled, whatever its own
                // setting.
                var adapter = new LayoutGraphAdapter {AdaptedGraph = filteredGraph, LabelPlacements = new DataMap<ILabel, ScalingMode> {Constant = ScalingMode.Scaled}};
                // With no filters nothing is registered, so CollectAffectedItems finds no provider
                // and passes null to VwPx.
                if (AffectedItems.HasFilters())
                    adapter.AddDataProvider<GraphElement, bool>(AffectedItemsKey, AffectedItems.CreateFilter());

                GraphLayoutData layoutData = adapter.CreateLayoutDataAdapter();
                // Candidates refer to layout-graph items; JSDa and qSDd give the two sides that
                // GetOriginalItem maps back.
                IList<twWp> candidates = QwPw.VwPx(layoutData, SearchFlags, CollectAffectedItems(layoutData));
                var items = new List<IntersectionItem>();
                // Built from the unfiltered graph, so the Sxz4 tests in the relevance checks see
                // items that the filters removed.
                FxzR router = zxzq.yxzO(graph);
                foreach (twWp candidate in candidates)
                {
                    // GetOriginalItem yields null for any item kind other than the four it
                    // handles.
                    GraphElement first = GetOriginalItem(layoutData, candidate.JSDa());
                    GraphElement second = GetOriginalItem(layoutData, candidate.qSDd());
                    // Candidates that fail either test are dropped and do not appear in the
                    // result.
                    if (IsIntersection(graph, router, candidate, first, second))
                    {
                        var item = new IntersectionItem();
                        item.SetSourceItem(candidate);
                        item.FirstItem = first;
                        item.SecondItem = second;
                        items.Add(item);
                    }
                }

                // Only a wrapper made by CreateFilteredGraph is disposed; the caller's graph is
                // left untouched.
                if (filteredGraph is xVTy filtered)
                    ((d3Wv)filtered).Dispose();

                var result = new IntersectionResult();
                // Count always equals the number of kept items, because both are set from the same
                // list.
                result.SetCount(items.Count);
                result.Intersections = ListWrapper<IntersectionItem>.FromList(items);
                return result;
            }
            catch (Exception e)
            {
                // Every failure surfaces as InvalidOperationException with the same message,
                // keeping the original exception as the inner exception.
                throw new InvalidOperationException(e.Message, e);
            }
        }

        private bool IsIntersection(IGraph graph, FxzR router, twWp candidate, GraphElement first, GraphElement second)
        {
            // The && stops early, so outlines are built only for pairs that are already relevant.
            return IsRelevant(graph, router, candidate, first, second) && OutlinesIntersect(first, second);
        }

        private bool IsRelevant(IGraph graph, FxzR router, twWp candidate, GraphElement first, GraphElement second)
        {
            // Kinds 0, 3, 4 and 5 have their own checks, and any other kind counts as relevant.
            // Kind 0 casts both sides to INode, while the other checks accept the pair in either
            // order.
            switch ((int) candidate.VSDj())
            {
                case 0:
                    return IsNodeNodeRelevant(router, (INode) first, (INode) second);
                case 3:
                    return IsNodeEdgeRelevant(graph, router, first, second);
                case 4:
                    return IsLabelNodeRelevant(graph, router, first, second);
                case 5:
                    return IsEdgeLabelRelevant(first, second);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns false when either outline is missing; otherwise vxdF decides, with 0 passed as
        /// its second argument.
        /// </summary>
        private bool OutlinesIntersect(GraphElement first, GraphElement second)
        {
            if (!CheckOrientation)
                return true;
            dxfu firstOutline = GetOutline(first);
            dxfu secondOutline = GetOutline(second);
            if (firstOutline is null || secondOutline is null)
                return false;
            return firstOutline.vxdF(secondOutline, 0d);
        }

        /// <summary>
        /// Returns null for an item that is neither a node, an edge nor a label.
        /// </summary>
        [Nullable]
        private static dxfu GetOutline(GraphElement item)
        {
            dxfu outline = null;
            if (item is INode node)
            {
                // A node uses its renderer's D09b outline when one exists; otherwise it falls back
                // to a dxfu built from node.Layout.
                IStyleRenderer renderer = ServiceLocator.TxaJ<IStyleRenderer>((ILookup) item);
                if (renderer != null)
                    outline = renderer.D09b();
                if (outline == null)
                {
                    outline = new dxfu(5);
                    outline.VxdB((IGeometry) GeometryHelper.cxoI(node.Layout), false);
                }
            }
            else if (item is IEdge edge)
            {
                // An edge uses the Rxmh found by lookup; without one, the geometry comes from a
                // fresh default PolylineEdgeStyle.
                Rxmh geometry = ServiceLocator.TxaJ<Rxmh>((ILookup) item);
                if (geometry != null)
                {
                    outline = geometry.qSpo();
                }
                else
                {
                    var style = new PolylineEdgeStyle();
                    outline = style.Renderer.d040(edge, (IEdgeStyle) style).qSpo();
                }
            }
            else if (item is ILabel label)
            {
                // A label's outline is built from EdgeEndpoints.Lxv3 of the label.
                outline = new dxfu(5);
                outline.Txdb(EdgeEndpoints.Lxv3(label), false);
            }
            return outline;
        }

        /// <summary>
        /// Unless the Node flag is set, the pair is dropped when Sxz4 holds in either order. For
        /// example, if Sxz4(a, b) is true, the pair (b, a) is also dropped.
        /// </summary>
        private bool IsNodeNodeRelevant(FxzR router, INode first, INode second)
        {
            if ((ItemTypes & GraphItemTypes.Node) == GraphItemTypes.Node)
                return true;
            if (router.Sxz4(first, second))
                return false;
            return !router.Sxz4(second, first);
        }

        /// <summary>
        /// The Edge flag keeps the pair at once, and a node at either end of the edge is always
        /// dropped. After that, the Node flag keeps the pair, and so does a node for which z0jh is
        /// false. Otherwise the pair is dropped when Sxz4 holds from either endpoint to the node.
        /// </summary>
        private bool IsNodeEdgeRelevant(IGraph graph, FxzR router, GraphElement first, GraphElement second)
        {
            if ((ItemTypes & GraphItemTypes.Edge) == GraphItemTypes.Edge)
                return true;
            // The pair can arrive in either order, so type tests assign the edge and node roles.
            IEdge edge = first is IEdge ? (IEdge) first : (IEdge) second;
            INode node = first is INode ? (INode) first : (INode) second;
            if (EdgeEndpoints.GetSourceIndex(edge) == node)
                return false;
            if (EdgeEndpoints.GetTargetIndex(edge) == node)
                return false;
            if ((ItemTypes & GraphItemTypes.Node) == GraphItemTypes.Node)
                return true;
            if (!graph.z0jh(node))
                return true;
            if (router.Sxz4(EdgeEndpoints.GetSourceIndex(edge), node))
                return false;
            return router.Sxz4(EdgeEndpoints.GetTargetIndex(edge), node) == false;
        }

        /// <summary>
        /// Only labels owned by edges are tested. The Label or EdgeLabel flag keeps the pair;
        /// otherwise it is dropped only when the label belongs to this same edge.
        /// </summary>
        private bool IsEdgeLabelRelevant(GraphElement first, GraphElement second)
        {
            ILabel label = first is ILabel ? (ILabel) first : (ILabel) second;
            IEdge edge = first is ILabel ? (IEdge) second : (IEdge) first;
            if (!(label.Owner is IEdge))
                return true;
            // Amounts to Label OR EdgeLabel being set in ItemTypes.
            bool ignoreLabels = (ItemTypes & GraphItemTypes.Label) == GraphItemTypes.Label
                ? true
                : (ItemTypes & GraphItemTypes.EdgeLabel) == GraphItemTypes.EdgeLabel;
            if (ignoreLabels)
                return true;
            return label.Owner != edge;
        }

        /// <summary>
        /// Handles three cases by owner (node, edge, port); a label with any other owner is kept.
        /// </summary>
        private bool IsLabelNodeRelevant(IGraph graph, FxzR router, GraphElement first, GraphElement second)
        {
            ILabel label = first is ILabel ? (ILabel) first : (ILabel) second;
            INode node = first is ILabel ? (INode) second : (INode) first;

            // With ItemTypes None, a label owned by node N paired with N returns false. Paired
            // with another node M, it returns false only when z0jh(M) holds and Sxz4(N, M) holds.
            if (label.Owner is INode)
            {
                bool ignoreNodeLabels = (ItemTypes & GraphItemTypes.Label) == GraphItemTypes.Label
                    ? true
                    : (ItemTypes & GraphItemTypes.NodeLabel) == GraphItemTypes.NodeLabel;
                if (ignoreNodeLabels)
                    return true;
                if (label.Owner == node)
                    return false;
                if (!graph.z0jh(node))
                    return true;
                return !router.Sxz4((INode) label.Owner, node);
            }

            // Edge labels are handled like a node-edge pair, using the owning edge's endpoints.
            if (label.Owner is IEdge)
            {
                bool ignoreEdgeLabels = (ItemTypes & GraphItemTypes.Label) == GraphItemTypes.Label
                    ? true
                    : (ItemTypes & GraphItemTypes.EdgeLabel) == GraphItemTypes.EdgeLabel;
                if (ignoreEdgeLabels)
                    return true;
                if (!graph.z0jh(node))
                    return true;
                var edge = (IEdge) label.Owner;
                if (router.Sxz4(EdgeEndpoints.GetSourceIndex(edge), node))
                    return false;
                return !router.Sxz4(EdgeEndpoints.GetTargetIndex(edge), node);
            }

            // Labels whose owner is not a node, an edge or a port stay relevant.
            if (!(label.Owner is IPort))
                return true;
            bool ignorePortLabels = (ItemTypes & GraphItemTypes.Label) == GraphItemTypes.Label
                ? true
                : (ItemTypes & GraphItemTypes.PortLabel) == GraphItemTypes.PortLabel;
            if (ignorePortLabels)
                return true;
            if (!graph.z0jh(node))
                return true;
            // When the port's owner is not a node, the pair is kept.
            IPortOwner portOwner = ((IPort) label.Owner).Owner;
            if (!(portOwner is INode))
                return true;
            return !router.Sxz4((INode) portOwner, node);
        }

        /// <summary>
        /// Returns null when no provider was registered. Otherwise it lists each node, then its
        /// labels, then each edge and its labels, keeping those the provider's DSZi accepts.
        /// </summary>
        private static List<object> CollectAffectedItems(GraphLayoutData layoutData)
        {
            List<object> items = null;
            IDataProvider provider = layoutData.jSoN(AffectedItemsKey);
            if (provider != null)
            {
                items = new List<object>();
                foreach (NodeRef node in layoutData.JPGg())
                {
                    if (provider.DSZi(node))
                        items.Add(node);
                    foreach (GroupOwner label in ((ILayoutApplicationContext) layoutData).xSrM(node))
                    {
                        if (provider.DSZi(label))
                            items.Add(label);
                    }
                }
                foreach (Edge edge in layoutData.GPG0())
                {
                    if (provider.DSZi(edge))
                        items.Add(edge);
                    foreach (IEdgeLabelLayout label in ((ILayoutApplicationContext) layoutData).dSrB(edge))
                    {
                        if (provider.DSZi(label))
                            items.Add(label);
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Maps layout items back to graph items through the adapter's lookups; labels go through
        /// their layout wrappers.
        /// </summary>
        private GraphElement GetOriginalItem(GraphLayoutData layoutData, object item)
        {
            if (item is NodeRef node)
                return (INode) layoutData.HSpS(node);
            if (item is Edge edge)
                return (IEdge) layoutData.JSp0(edge);
            if (item is GroupOwner)
                return ((LayoutGraphAdapter.NodeLabelLayout) layoutData.IchU.b(item)).GetLabel();
            if (item is IEdgeLabelLayout)
                return ((LayoutGraphAdapter.EdgeLabelLayout) layoutData.ochI.b(item)).GetLabel();
            return null;
        }

        /// <summary>
        /// Wraps the graph only when at least one of the two filters has filters. A missing side
        /// gets a predicate that accepts everything.
        /// </summary>
        private IGraph CreateFilteredGraph(IGraph graph)
        {
            bool filterNodes = affectedNodes != null && affectedNodes.HasFilters();
            bool filterEdges = affectedEdges != null && affectedEdges.HasFilters();
            if (filterNodes | filterEdges)
            {
                // Each filter is created once here and then captured by its predicate.
                var nodeFilter = filterNodes ? affectedNodes.CreateFilter() : null;
                var edgeFilter = filterEdges ? affectedEdges.CreateFilter() : null;
                return new xVTy(graph,
                    new Predicate<INode>(node => nodeFilter is null || nodeFilter[node]),
                    new Predicate<IEdge>(edge => edgeFilter is null || edgeFilter[edge]));
            }
            return graph;
        }

        [DefaultValue(GraphItemTypes.None)]
        public GraphItemTypes ItemTypes
        {
            get => itemTypes;
            set { itemTypes = value; }
        }

        [DefaultValue(true)]
        public bool CheckOrientation
        {
            get => checkOrientation;
            set { checkOrientation = value; }
        }

        [DefaultValue(TcuH.All)]
        public TcuH SearchFlags
        {
            get => searchFlags;
            set { searchFlags = value; }
        }

        [NotNull]
        public ItemFilter<GraphElement> AffectedItems
        {
            // Reading the property creates an empty filter on demand, and setting null makes the
            // next read create a new one.
            get => affectedItems ?? (affectedItems = new ItemFilter<GraphElement>());
            set { affectedItems = value; }
        }

        [NotNull]
        public ItemFilter<INode> AffectedNodes
        {
            get => affectedNodes ?? (affectedNodes = new ItemFilter<INode>());
            set { affectedNodes = value; }
        }

        [NotNull]
        public ItemFilter<IEdge> AffectedEdges
        {
            get => affectedEdges ?? (affectedEdges = new ItemFilter<IEdge>());
            set { affectedEdges = value; }
        }

        /// <summary>
        /// Result of <see cref="IntersectionFinder.Find(IGraph)"/>.
        /// </summary>
        public sealed class IntersectionResult
        {
            /// <summary>
            /// FindCore fills this and count from the same list, so the two always agree.
            /// </summary>
            private ListWrapper<IntersectionItem> intersections;
            private int count;
            internal IntersectionResult() { }

            /// <summary>
            /// The found intersections.
            /// </summary>
            [NotNull]
            public ListWrapper<IntersectionItem> Intersections
            {
                get => intersections;
                internal set { intersections = value; }
            }

            /// <summary>
            /// Returns the value stored by SetCount, not a fresh count of Intersections.
            /// </summary>
            public int Count()
            {
                return count;
            }

            internal void SetCount(int value)
            {
                count = value;
            }
        }

        /// <summary>
        /// A pair of intersecting items.
        /// </summary>
        public sealed class IntersectionItem
        {
            /// <summary>
            /// Filled on the first read of Points and reused afterwards.
            /// </summary>
            private IEnumerable<PointD> points;
            private GraphElement firstItem;
            private GraphElement secondItem;
            private twWp sourceItem;
            internal IntersectionItem() { }

            [NotNull]
            public GraphElement FirstItem
            {
                get => firstItem;
                internal set { firstItem = value; }
            }

            [NotNull]
            public GraphElement SecondItem
            {
                get => secondItem;
                internal set { secondItem = value; }
            }

            [NotNull]
            public IEnumerable<PointD> Points
            {
                get
                {
                    // Each element of XSDy is cast to LayoutPoint and converted. Select is
                    // deferred, so the conversion runs again on every enumeration.
                    if (points == null)
                        points = ((IList<object>) GetSourceItem().XSDy()).Select(point => GeometryExtensions.ToPointDFromVector((LayoutPoint) point));
                    return points;
                }
            }

            /// <summary>
            /// Keeps the candidate so that Points can be derived later from its XSDy data.
            /// </summary>
            internal twWp GetSourceItem()
            {
                return sourceItem;
            }

            internal void SetSourceItem(twWp item)
            {
                sourceItem = item;
            }
        }
    }
}
