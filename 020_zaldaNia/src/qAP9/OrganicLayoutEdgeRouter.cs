/*
 * Collapses groups of nodes into single proxy nodes and later expands them again.
 * ProxyGroupHandler.Initialize gets the groups from the abstract CreateGroups and calls Collapse
 * on each one. Collapse creates the proxy, reconnects every edge between a member and an outside
 * node to it, lays the members out on a separate copy graph through the group's
 * ProxyLayoutStrategy, sizes the proxy to a circle around them, stores member coordinates relative
 * to the proxy's center and hands the members to xjbP of the chOO that all groups share. The
 * per-group pre-layout, layout and post-layout hooks are forwarded, and RestoreAll calls Expand,
 * which reverses the edge changes, shifts the members by the proxy's final center and calls ejbq
 * on the proxy. BridgeProxyGroup derives port groups from edge groups toward two end nodes, and
 * AnchoredProxyGroup can rotate the restored members around the center toward their outer
 * neighbors.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    /// <summary>
    /// Owns the groups for one graph and the chOO they all share. Initialize must run before the
    /// *All methods, because it creates both graphHider and groups. When proxyToGroup is given, it
    /// maps each proxy node back to its group, and IsProxy and CanMove consult it.
    /// </summary>
    internal abstract class ProxyGroupHandler
    {
        /// <summary>
        /// proxyToGroup may be null; then no node counts as a proxy and no mapping is recorded.
        /// </summary>
        internal ProxyGroupHandler(wl5v layout, NqCc proxyToGroup)
        {
            this.layout = layout;
            this.proxyToGroup = proxyToGroup;
        }

        public virtual void Initialize(LqyC graph)
        {
            // One chOO is created per Initialize and passed to every group's Collapse, hooks and
            // Expand, so all groups of a graph go through the same instance.
            graphHider = new chOO(graph);

            // The id provider is only fetched when an excluded-id set is registered, because GetId
            // is needed only for the excludedIds check in CanMove.
            IDataProvider excludedIdsProvider = graph.ijb7(wlg2.slg7);
            if (excludedIdsProvider != null)
            {
                nodeIdProvider = graph.ijb7(ElHJ.FlHK);
                excludedIds = (oqwb)excludedIdsProvider.Get(graph);
            }

            optionalFixedNodes = graph.ijb7(wl5v.flor);
            affectedNodes = graph.ijb7(qVtA.DVtq);
            fixedNodes = graph.ijb7(wl5v.YloC);
            nodeGroupProvider = graph.ijb7(TlzK.slza);
            componentIdProvider = graph.ijb7(ElHJ.QlHL);
            // All groups are built by CreateGroups before any of them is collapsed, so
            // CreateGroups sees no proxies created by this call.
            groups = CreateGroups(graph);
            IIterator cursor = mqf8.c(groups);
            while (cursor.HasNext())
            {
                ProxyGroup group = (ProxyGroup)cursor.Next();
                group.Collapse(graphHider);
                // This entry is what later makes IsProxy true for the node and lets CanMove read
                // the group's Movable flag.
                if (group.ProxyNode != null && proxyToGroup != null)
                {
                    proxyToGroup.Set(group.ProxyNode, group);
                }
            }
        }

        /// <summary>
        /// Checks run in this order: not among the affected nodes, fixed, optionally fixed (counted
        /// only when layout.qYPa() is false), id in excludedIds, and finally, for a proxy, its
        /// group's Movable flag. Any other node can move. Example: a proxy whose group has Movable
        /// false yields false, even though CreateProxyNode marked the proxy as affected.
        /// </summary>
        protected internal virtual bool CanMove(rAp6 node)
        {
            if (IsExcluded(node))
            {
                return false;
            }

            if (IsFixed(node))
            {
                return false;
            }

            if (!layout.qYPa() && optionalFixedNodes != null && optionalFixedNodes.GetBool(node))
            {
                return false;
            }

            // GetId falls back to the node itself, so without an id provider the excluded set is
            // matched against node objects.
            if (excludedIds != null && excludedIds.Contains(GetId(node, nodeIdProvider)))
            {
                return false;
            }

            if (IsProxy(node))
            {
                return ((ProxyGroup)proxyToGroup.Get(node)).Movable;
            }

            return true;
        }

        private static object GetId(rAp6 node, IDataProvider idProvider)
        {
            object obj = (idProvider != null) ? idProvider.Get(node) : null;
            return (obj != null) ? obj : node;
        }

        protected virtual bool IsProxy(rAp6 node)
        {
            return proxyToGroup != null && proxyToGroup.Get(node) != null;
        }

        protected virtual bool IsExcluded(rAp6 node)
        {
            // Without the affected-node provider nothing is excluded. With it, a node is excluded
            // unless the provider returns true for it.
            return affectedNodes != null && !affectedNodes.GetBool(node);
        }

        protected virtual bool IsFixed(rAp6 node)
        {
            return fixedNodes != null && fixedNodes.GetBool(node);
        }

        protected internal virtual object GetComponentId(rAp6 node)
        {
            object obj = (componentIdProvider != null) ? componentIdProvider.Get(node) : null;
            // Nodes without a component id all get the shared DefaultComponentId sentinel, so they
            // compare equal to each other and to no real id.
            return (obj != null) ? obj : DefaultComponentId;
        }

        /// <summary>
        /// Without a group provider every pair counts as the same group. Two nodes with no group
        /// also match, and a null group never matches a non-null one. Equality comes from the first
        /// group's Equals.
        /// </summary>
        internal virtual bool HaveSameGroup(rAp6 first, rAp6 second)
        {
            if (nodeGroupProvider == null)
            {
                return true;
            }

            ihHA firstGroup = (ihHA) nodeGroupProvider.Get(first);
            ihHA secondGroup = (ihHA) nodeGroupProvider.Get(second);
            return (firstGroup != null) ? firstGroup.Equals((object) secondGroup) : secondGroup == null;
        }

        /// <summary>
        /// PreLayoutAll, LayoutAll and PostLayoutAll only forward to each group's matching hook
        /// with the shared hider, in list order.
        /// </summary>
        internal virtual void PreLayoutAll()
        {
            IIterator cursor = mqf8.c(groups);
            while (cursor.HasNext())
                ((ProxyGroup)cursor.Next()).OnPreLayout(graphHider);
        }

        internal virtual void LayoutAll()
        {
            IIterator cursor = mqf8.c(groups);
            while (cursor.HasNext())
                ((ProxyGroup)cursor.Next()).OnLayout(graphHider);
        }

        /// <summary>
        /// Each member's final position is its offset stored by Collapse plus the proxy's center at
        /// the moment this runs.
        /// </summary>
        public virtual void RestoreAll()
        {
            IIterator cursor = mqf8.c(groups);
            while (cursor.HasNext())
                ((ProxyGroup)cursor.Next()).Expand(graphHider);
        }

        internal virtual void PostLayoutAll()
        {
            IIterator cursor = mqf8.c(groups);
            while (cursor.HasNext())
                ((ProxyGroup)cursor.Next()).OnPostLayout(graphHider);
        }

        /// <summary>
        /// Writes each group's IsProxyMovable into movableMap under its proxy; groups without a
        /// proxy node are skipped.
        /// </summary>
        internal virtual void MarkProxies(NqCc movableMap)
        {
            IIterator cursor = mqf8.c(groups);
            while (cursor.HasNext())
            {
                ProxyGroup group = (ProxyGroup)cursor.Next();
                if (group.ProxyNode != null)
                    movableMap.SetBool(group.ProxyNode, group.IsProxyMovable());
            }
        }

        /// <summary>
        /// Every element must be a ProxyGroup, since each loop over groups casts to it.
        /// </summary>
        internal abstract IList<object> CreateGroups(LqyC graph);

        protected readonly NqCc proxyToGroup;

        protected wl5v layout;

        protected chOO graphHider;

        protected internal IList<object> groups;

        protected IDataProvider componentIdProvider;

        protected int counter;

        private IDataProvider affectedNodes;

        private IDataProvider fixedNodes;

        private IDataProvider optionalFixedNodes;
        private IDataProvider nodeGroupProvider;

        private IDataProvider nodeIdProvider;

        private oqwb excludedIds;

        /// <summary>
        /// Reference sentinel for nodes whose component id is missing.
        /// </summary>
        internal static readonly object DefaultComponentId = new object();
    }

    /// <summary>
    /// A group bound to two end nodes. The constructor splits the edges from members to each end
    /// node by edge group and, when enough of them share groups, turns one side's groups into
    /// PortGroups.
    /// </summary>
    internal abstract class BridgeProxyGroup : ProxyGroup
    {
        protected readonly wl5v layout;

        protected readonly rAp6 firstNode;

        protected readonly rAp6 secondNode;

        internal Lqf3 firstSideGroups;

        internal Lqf3 secondSideGroups;

        /// <summary>
        /// The base constructor runs first and fetches the edge-group providers that
        /// BuildPortGroups needs through HasEdgeGroups. HasPortGroups is true whenever either side
        /// list survives, even when SelectSideGroups finds no side with more than one group.
        /// </summary>
        internal BridgeProxyGroup(rAp6 firstNode, rAp6 secondNode, Cqsf nodes, LqyC graph, wl5v layout) : base(nodes, graph)
        {
            this.firstNode = firstNode;
            this.secondNode = secondNode;
            this.layout = layout;
            BuildPortGroups();
            this.HasPortGroups = ((secondSideGroups != null) || (firstSideGroups != null));
        }

        /// <summary>
        /// With no edge-group providers, both side lists stay null. If neither side has a real
        /// group shared by at least two edges, both lists are cleared, so HasPortGroups ends up
        /// false.
        /// </summary>
        private void BuildPortGroups()
        {
            if (!HasEdgeGroups())
                return;
            // The non-short-circuit | makes both GroupEdges calls run, so both side lists exist
            // before SelectSideGroups reads their Count. With ||, a true first result would leave
            // firstSideGroups null.
            if (!(GroupEdges(true) | GroupEdges(false)))
            {
                secondSideGroups = null;
                firstSideGroups = null;
                return;
            }
            Lqf3 sideGroups = SelectSideGroups();
            if (sideGroups == null)
                return;
            // Each edge group of the chosen side becomes one aVtX in PortGroups, filled with the
            // node that jAye yields for each of that group's edges.
            int index = 0;
            while (index < sideGroups.Count)
            {
                sVrS edgeGroup = (sVrS)sideGroups[index];
                aVtX portGroup = new aVtX(edgeGroup.a());
                PortGroups.Add(portGroup);
                fqJR edgeCursor = edgeGroup.c();
                while (edgeCursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    portGroup.a(edge.jAye(edgeGroup.b()));
                    edgeCursor.fj57();
                }
                ++index;
            }
        }

        /// <summary>
        /// A side is usable only with more than one edge group. If both sides qualify, the one with
        /// more groups other than NoGroup wins and ties go to the first side. Example: the second
        /// side has three groups, two of them real, and the first side has two real groups; 2 &gt;
        /// 2 fails, so firstSideGroups is returned.
        /// </summary>
        private Lqf3 SelectSideGroups()
        {
            if (secondSideGroups.Count > 1 && firstSideGroups.Count > 1)
            {
                int secondCount = CountGrouped(secondSideGroups);
                int firstCount = CountGrouped(firstSideGroups);
                return (secondCount > firstCount) ? secondSideGroups : firstSideGroups;
            }
            if (secondSideGroups.Count > 1)
                return secondSideGroups;
            if (firstSideGroups.Count > 1)
                return firstSideGroups;
            return null;
        }

        /// <summary>
        /// Counts the groups whose a() differs from the NoGroup sentinel.
        /// </summary>
        private int CountGrouped(Lqf3 sideGroups)
        {
            var count = 0;
            IIterator cursor = sideGroups.ri();
            while (cursor.HasNext())
            {
                if (!ProxyGroup.NoGroup.Equals(((sVrS) cursor.Next()).a()))
                    ++count;
            }
            return count;
        }

        /// <summary>
        /// Buckets the edge from each member to the chosen end node by its group key, keeping
        /// first-seen order in the side list. The result is true only when a key other than NoGroup
        /// appears a second time. Example: keys G, NoGroup, G, NoGroup give two buckets and true;
        /// keys G, H, NoGroup, NoGroup give three buckets and false.
        /// </summary>
        private bool GroupEdges(bool towardsSecond)
        {
            Bqwq groupsByKey = new Bqwq();
            Lqf3 sideGroups;
            if (towardsSecond)
            {
                secondSideGroups = sideGroups = new Lqf3();
            }
            else
            {
                firstSideGroups = sideGroups = new Lqf3();
            }

            bool hasGroupedEdges = false;
            gqJh cursor = Nodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                rAp6 endNode = towardsSecond ? secondNode : firstNode;
                zaldaNia.Algorithms.Edge edge = node.MApN(endNode);
                object key = GetGroupTowards(node, towardsSecond);
                if (groupsByKey.ContainsKey(key))
                {
                    ((sVrS) groupsByKey[key]).a(edge);
                    // This is a reference comparison with the sentinel: ungrouped edges share one
                    // bucket but never count as grouping.
                    if (key != ProxyGroup.NoGroup)
                        hasGroupedEdges = true;
                }
                else
                {
                    rAp6 side = towardsSecond ? secondNode : firstNode;
                    sVrS edgeGroup = new sVrS(key, side);
                    edgeGroup.a(edge);
                    groupsByKey[key] = edgeGroup;
                    sideGroups.Add(edgeGroup);
                }
                cursor.fj57();
            }

            return hasGroupedEdges;
        }

        /// <summary>
        /// Reads the group at the end node's side of the edge. It uses the source provider when the
        /// end node is the edge's Source, otherwise the target provider.
        /// </summary>
        private object GetGroupTowards(rAp6 node, bool towardsSecond)
        {
            rAp6 endNode = towardsSecond ? secondNode : firstNode;
            zaldaNia.Algorithms.Edge edge = node.MApN(endNode);
            return GetEdgeGroup(edge, edge.Source == endNode);
        }
    }

    /// <summary>
    /// One set of member nodes, represented by ProxyNode while collapsed. Collapse and Expand must
    /// be paired on the same hider, because Expand relies on outerEdges, originalEndNodes and the
    /// relative coordinates that Collapse leaves behind.
    /// </summary>
    internal abstract class ProxyGroup
    {
        protected internal readonly LqyC Graph;

        private readonly CAMh affectedMap;

        private readonly NqCc nodeDataMap;

        private readonly IDataProvider nodeDataProvider;

        protected internal readonly Cqsf Nodes;

        private readonly IDataProvider sourceGroupProvider;

        private readonly IDataProvider targetGroupProvider;

        protected internal rAp6 ProxyNode;

        protected Phhn outerEdges;

        internal XqXT originalEndNodes;

        private readonly gqDh componentIdMap;

        internal bool HasPortGroups;

        protected internal bool Movable;

        protected internal readonly IList<object> PortGroups;

        internal abstract ProxyLayoutStrategy CreateLayoutStrategy();

        /// <summary>
        /// All providers and maps are fetched once here. Any of them may be null, and each use
        /// checks for that.
        /// </summary>
        protected ProxyGroup(Cqsf nodes, LqyC graph)
        {
            Nodes = nodes;
            PortGroups = new Lqf3();
            Graph = graph;
            nodeDataProvider = graph.ijb7(LlQv.ilQE);
            nodeDataMap = (NqCc) graph.ijb7(qVtA.jVtV);
            affectedMap = (CAMh) graph.ijb7(qVtA.DVtq);
            componentIdMap = (gqDh) graph.ijb7(ElHJ.QlHL);
            sourceGroupProvider = graph.ijb7(Ulh1.ylh9);
            targetGroupProvider = graph.ijb7(Ulh1.qlhU);
        }

        /// <summary>
        /// Falls back to the shared NoGroup sentinel when the provider for that end is missing or
        /// returns null, so callers never get a null key.
        /// </summary>
        internal virtual object GetEdgeGroup(zaldaNia.Algorithms.Edge edge, bool atSource)
        {
            IDataProvider provider = atSource ? sourceGroupProvider : targetGroupProvider;
            if (provider != null)
            {
                object group = provider.Get(edge);
                if (group != null)
                    return group;
            }
            return NoGroup;
        }

        internal virtual bool HasEdgeGroups()
        {
            return sourceGroupProvider != null || targetGroupProvider != null;
        }

        /// <summary>
        /// When both nodeDataProvider and nodeDataMap exist, the representative's data is copied to
        /// the new node. The node is also marked in the same affected map the handler reads, so
        /// IsExcluded never excludes a proxy when that map exists.
        /// </summary>
        internal virtual rAp6 CreateProxyNode(rAp6 representative)
        {
            rAp6 proxy = Graph.tjbA();
            Graph.Mjem(proxy, 1d, 1d);
            if (representative != null && nodeDataProvider != null && nodeDataMap != null)
                nodeDataMap.Set(proxy, nodeDataProvider.Get(representative));
            if (affectedMap != null)
                affectedMap.SetBool(proxy, true);
            return proxy;
        }

        /// <summary>
        /// Order matters: RedirectOuterEdges fills outerEdges (and anchorNode in
        /// AnchoredProxyGroup) before the strategy runs, because GetAnchorCopy reads them. After
        /// layout the proxy is sized and placed from GetBounds, and member coordinates are
        /// rewritten relative to the proxy's center.
        /// </summary>
        public virtual void Collapse(chOO hider)
        {
            ProxyNode = CreateProxyNode(Nodes.CqsZ());
            // The proxy inherits a component id only when all members that have one agree; mixed
            // ids leave the proxy without one.
            if (componentIdMap != null)
            {
                object componentId = GetCommonValue(Nodes, componentIdMap);
                if (componentId != null)
                    ((NqCc) componentIdMap.d()).Set(ProxyNode, componentId);
            }
            RedirectOuterEdges();
            CreateLayoutStrategy().Apply(this);
            vAxE bounds = GetBounds();
            Graph.Mjem(ProxyNode, bounds);
            Graph.Hje1(ProxyNode, bounds.Location);
            fhpl center = Graph.JjK9(ProxyNode);
            // Example: with the proxy center at (50, 40), a member read as 53 and 44 is stored as
            // 3 and 4, and Expand later adds the proxy's center back.
            gqJh cursor = Nodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                Graph.djKu(node, Graph.ajKU(node) - center.X, Graph.EjKF(node) - center.Y);
                cursor.fj57();
            }
            // The members are handed to the hider only after their offsets are stored; Expand gets
            // them back through vY6M.
            hider.xjbP(Nodes);
        }

        /// <summary>
        /// Takes the center of the DqDb that VlAI.slVu returns for the members. It grows a radius
        /// to each member's distance from that center plus half the value EVnq.a gives for the
        /// member, then returns the enclosing square. Example: center (10, 20) and one member at
        /// (13, 24) with value 4 give 5 + 2 = 7 and bounds (3, 13, 14, 14).
        /// </summary>
        protected virtual vAxE GetBounds()
        {
            DqDb circle = VlAI.slVu(Graph, Nodes.iqsw());
            double centerX = circle.djsi;
            double centerY = circle.pjsN;
            var radius = 0d;
            gqJh cursor = Nodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                fhpl location = Graph.JjK9(node);
                double distance = fhpl.Distance(centerX, centerY, location.X, location.Y) + EVnq.a(Graph, node) * 0.5;
                radius = Math.Max(radius, distance);
                cursor.fj57();
            }
            return new vAxE(centerX - radius, centerY - radius, radius * 2.0, radius * 2.0);
        }

        protected internal virtual bool IsProxyMovable()
        {
            return true;
        }

        /// <summary>
        /// Null values are skipped. The first non-null value becomes the candidate, and any
        /// differing value makes the result null. Example: A, null, A gives A; A, B gives null; all
        /// null gives null.
        /// </summary>
        private static object GetCommonValue(Cqsf nodes, IDataProvider provider)
        {
            object common = null;
            gqJh cursor = nodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                object value = provider.Get(node);
                if (value != null)
                {
                    if (common == null)
                        common = value;
                    if (!common.Equals(value))
                        return null;
                }
                cursor.fj57();
            }
            return common;
        }

        /// <summary>
        /// For each outer edge, the member end is recorded in originalEndNodes and replaced by
        /// ProxyNode while the outside end stays. When the Source lies outside the group, the
        /// Target is the member end.
        /// </summary>
        public virtual void RedirectOuterEdges()
        {
            oqwb nodeSet = CollectOuterEdges();
            if (outerEdges != null)
            {
                // The map is created only when there are outer edges; RestoreOuterEdges reads it
                // under the same condition.
                originalEndNodes = uhOT.ahOd();
                fqJR cursor = outerEdges.thhs();
                while (cursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                    if (!nodeSet.Contains(edge.Source))
                    {
                        originalEndNodes.Set(edge, edge.Target);
                        Graph.xjbG(edge, edge.Source, ProxyNode);
                    }
                    else
                    {
                        originalEndNodes.Set(edge, edge.Source);
                        Graph.xjbG(edge, ProxyNode, edge.Target);
                    }
                    cursor.fj57();
                }
            }
        }

        /// <summary>
        /// Each edge that QApv yields for a member and whose opposite end is not a member goes into
        /// outerEdges. outerEdges stays null when the group has no such edge. The member set is
        /// returned so callers can tell member ends apart.
        /// </summary>
        protected virtual oqwb CollectOuterEdges()
        {
            oqwb nodeSet = new oqwb(Nodes);
            gqJh nodeCursor = Nodes.iqsw();
            while (nodeCursor.vj5N())
            {
                var node = nodeCursor.qjnJ;
                fqJR edgeCursor = node.QApv();
                while (edgeCursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    rAp6 opposite = edge.jAye(node);
                    if (!nodeSet.Contains(opposite))
                    {
                        if (outerEdges == null)
                            outerEdges = new Phhn();
                        outerEdges.Add(edge);
                    }
                    edgeCursor.fj57();
                }
                nodeCursor.fj57();
            }
            return nodeSet;
        }

        /// <summary>
        /// Expand calls this last, passing the center the members were shifted by; the base does
        /// nothing.
        /// </summary>
        protected virtual void OnRestored(chOO hider, fhpl center)
        {
        }

        /// <summary>
        /// Puts each edge's recorded member back at whichever end now holds the proxy. An edge with
        /// the proxy at neither end makes it throw InvalidOperationException.
        /// </summary>
        public virtual void RestoreOuterEdges()
        {
            if (outerEdges != null)
            {
                fqJR cursor = outerEdges.thhs();
                while (cursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                    var originalEnd = (rAp6) originalEndNodes.Get(edge);
                    if (edge.Source == ProxyNode)
                        Graph.xjbG(edge, originalEnd, edge.Target);
                    else if (edge.Target == ProxyNode)
                        Graph.xjbG(edge, edge.Source, originalEnd);
                    else
                        throw new System.InvalidOperationException(
                            "Neither source nor target are equal to the proxy node");
                    cursor.fj57();
                }
            }
        }

        /// <summary>
        /// Members come back through vY6M before their edges are reattached. The proxy's center is
        /// read before ejbq is called on the proxy, and both MoveNodes and OnRestored use it.
        /// </summary>
        public virtual void Expand(chOO hider)
        {
            hider.vY6M(Nodes, true);
            RestoreOuterEdges();
            fhpl center = Graph.JjK9(ProxyNode);
            this.MoveNodes(center);
            Graph.ejbq(ProxyNode);
            OnRestored(hider, center);
        }

        /// <summary>
        /// Adds the offset's rhp3 and LhpO to each member's stored values, reversing the
        /// subtraction made in Collapse, now with the proxy's current center.
        /// </summary>
        private void MoveNodes(fhpl offset)
        {
            gqJh cursor = Nodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                Graph.djKu(node, offset.rhp3 + Graph.ajKU(node), offset.LhpO + Graph.EjKF(node));
                cursor.fj57();
            }
        }

        public virtual void OnPreLayout(chOO hider)
        {
        }

        public virtual void OnLayout(chOO hider)
        {
        }

        public virtual void OnPostLayout(chOO hider)
        {
        }

        /// <summary>
        /// Reference sentinel shared by all edges without a group; GroupEdges compares against it
        /// by reference.
        /// </summary>
        internal static readonly object NoGroup = new object();
    }

    /// <summary>
    /// An anchored group whose members are arranged by an oqgx run on the copy graph.
    /// </summary>
    internal class OrganicProxyGroup : AnchoredProxyGroup
    {
        internal OrganicProxyGroup(Cqsf nodes, LqyC graph, double primarySpacing, double secondarySpacing, bool rotateToAnchor)
            : base(nodes, graph, primarySpacing, secondarySpacing, rotateToAnchor)
        {
        }

        internal override ProxyLayoutStrategy CreateLayoutStrategy()
        {
            return new OrganicProxyGroup.OrganicStrategy(this);
        }

        internal class OrganicStrategy : ProxyLayoutStrategy
        {
            /// <summary>
            /// Answers true only for the one node given at construction, as judged by the
            /// candidate's Equals.
            /// </summary>
            private sealed class NodeEqualsPredicate : DataProviderBase
            {
                public NodeEqualsPredicate(rAp6 node)
                {
                    this.node = node;
                }

                public override bool GetBool(object candidate)
                {
                    return candidate.Equals(node);
                }

                private readonly rAp6 node;
            }

            private readonly OrganicProxyGroup group;

            /// <summary>
            /// The anchor's copy is registered under oqgx.cqga through this predicate before the
            /// run, and the same key is passed to Ijbk afterwards. The run uses bluU.MainlySubset
            /// and the group's two spacing values.
            /// </summary>
            protected internal override void Layout(LqyC graph)
            {
                rAp6 anchor = group.GetAnchorCopy(graph, this);
                graph.ujeh(oqgx.cqga, new OrganicStrategy.NodeEqualsPredicate(anchor));
                oqgx layout = new oqgx();
                layout.AjLI(bluU.MainlySubset);
                layout.bjcK(gqw7.a(group.PrimarySpacing));
                layout.Yjnq(gqw7.a(group.SecondarySpacing));
                layout.ApplyLayout(graph);
                graph.Ijbk(oqgx.cqga);
            }

            internal OrganicStrategy(OrganicProxyGroup group)
            {
                this.group = group;
            }
        }
    }

    /// <summary>
    /// Picks an anchor member from the outer edges and, when rotateToAnchor is set, rotates the
    /// restored members at the end of Expand.
    /// </summary>
    internal abstract class AnchoredProxyGroup : ProxyGroup
    {
        protected rAp6 anchorNode;
        protected bool rotateToAnchor = true;
        protected readonly double PrimarySpacing;
        protected readonly double SecondarySpacing;

        internal AnchoredProxyGroup(Cqsf nodes, LqyC graph, double primarySpacing, double secondarySpacing, bool rotateToAnchor) : base(nodes, graph)
        {
            PrimarySpacing = primarySpacing;
            SecondarySpacing = secondarySpacing;
            this.rotateToAnchor = rotateToAnchor;
        }

        /// <summary>
        /// With outer edges, the anchor's copy comes from the strategy, so this only yields a node
        /// during Apply, after CreateCopy has filled the maps. Without outer edges, the node comes
        /// from ahuU.vhui on the given graph.
        /// </summary>
        public virtual rAp6 GetAnchorCopy(LqyC graph, ProxyLayoutStrategy strategy)
        {
            return outerEdges != null ? strategy.GetCopyNode(anchorNode) : ahuU.vhui(graph);
        }

        /// <summary>
        /// The anchor is the member end of the edge that Vhha returns from outerEdges. With no
        /// outer edges, anchorNode stays unset.
        /// </summary>
        protected override oqwb CollectOuterEdges()
        {
            oqwb nodeSet = base.CollectOuterEdges();
            if (outerEdges != null)
            {
                zaldaNia.Algorithms.Edge edge = outerEdges.Vhha();
                if (edge != null)
                {
                    rAp6 anchor;
                    if (nodeSet.Contains(edge.Source))
                        anchor = edge.Source;
                    else
                        anchor = edge.Target;
                    this.anchorNode = anchor;
                }
            }
            return nodeSet;
        }

        /// <summary>
        /// Measures the angle, seen from the restored center, between the anchor member and the
        /// point EVnq.a derives from the outer neighbors. A vVLB set to that angle and center is
        /// then applied to this group. It runs after MoveNodes, so positions read here are already
        /// absolute.
        /// </summary>
        protected override void OnRestored(chOO hider, fhpl center)
        {
            if (rotateToAnchor && outerEdges != null)
            {
                fhpl anchorLocation = Graph.JjK9(anchorNode);
                nhpx anchorDirection = EVnq.a(center, anchorLocation);
                Cqsf neighbors = new Cqsf();
                fqJR cursor = outerEdges.thhs();
                while (cursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                    neighbors.Add(edge.jAye(anchorNode));
                    cursor.fj57();
                }
                fhpl neighborCenter = EVnq.a(neighbors.iqsw(), Graph);
                nhpx neighborDirection = EVnq.a(center, neighborCenter);
                double angle = nhpx.Angle(anchorDirection, neighborDirection);
                vVLB rotation = new vVLB();
                rotation.a(angle);
                rotation.a(center);
                rotation.b(this);
            }
        }
    }

    /// <summary>
    /// Lays a group's members out on a separate vqgT copy and writes sizes, positions and edge data
    /// back. The four maps are rebuilt on each Apply, so the lookups return null before the first
    /// Apply and afterwards reflect only the latest one.
    /// </summary>
    internal abstract class ProxyLayoutStrategy
    {
        private NqCc originalToCopy;

        private NqCc copyToOriginal;

        private XqXT originalToCopyEdge;

        private XqXT copyToOriginalEdge;

        private IComparer<object> nodeComparer;

        public virtual IComparer<object> GetNodeComparer()
        {
            return nodeComparer;
        }

        public virtual void SetNodeComparer(IComparer<object> comparer)
        {
            nodeComparer = comparer;
        }

        /// <summary>
        /// Builds a chain that starts from pVtL. An HVts is put in front when component ids are
        /// registered, and a jVtC for the port groups in front of that unless mqf8.b holds for
        /// PortGroups. With both, the chain is jVtC, then HVts, then pVtL.
        /// </summary>
        internal static IComparer<object> CreateDefaultComparer(ProxyGroup group)
        {
            LqyC graph = group.Graph;
            ChainedComparer comparer = new pVtL(graph);
            IDataProvider componentIds = graph.ijb7(ElHJ.QlHL);
            if (componentIds != null)
            {
                HVts componentComparer = new HVts(graph, componentIds);
                componentComparer.SetNextComparer(comparer);
                comparer = componentComparer;
            }
            if (!mqf8.b((ICollection<object>) group.PortGroups))
            {
                ChainedComparer portComparer = new jVtC(group);
                portComparer.SetNextComparer(comparer);
                comparer = portComparer;
            }
            return comparer;
        }

        /// <summary>
        /// Nothing happens when kqOp holds for the member set. BeforeCopy runs before the maps are
        /// rebuilt, so it cannot use them for this Apply. Layout works on the copy only, and
        /// TransferLayout writes the result back before AfterLayout sees both graphs.
        /// </summary>
        public virtual void Apply(ProxyGroup group)
        {
            if (group.Nodes.kqOp())
            {
                return;
            }

            LqyC graph = group.Graph;
            BeforeCopy(group, graph);
            originalToCopy = uhOT.chOk();
            copyToOriginal = uhOT.chOk();
            originalToCopyEdge = uhOT.ahOd();
            copyToOriginalEdge = uhOT.ahOd();
            vqgT copy = this.CreateCopy(group.Nodes, graph);
            if (nodeComparer != null)
            {
                // The comparer is written against original nodes; OriginalNodeComparer maps each
                // copy back before comparing.
                copy.WjbF(new ProxyLayoutStrategy.OriginalNodeComparer(this, nodeComparer));
            }
            Layout(copy);
            this.TransferLayout(copy, graph);
            AfterLayout(group, graph, copy);
        }

        /// <summary>
        /// Each copy node and edge was mapped in CreateCopy, so each value from Hja9, JjK9 and hja6
        /// goes to its original. Edges leading out of the group have no copy and keep their data.
        /// </summary>
        private void TransferLayout(LqyC source, LqyC target)
        {
            gqJh nodeCursor = source.Vjbm();
            while (nodeCursor.vj5N())
            {
                var copyNode = nodeCursor.qjnJ;
                rAp6 original = GetOriginalNode(copyNode);
                target.Mjem(original, source.Hja9(copyNode));
                target.djKu(original, source.JjK9(copyNode));
                nodeCursor.fj57();
            }
            fqJR edgeCursor = source.Cjbp();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge copyEdge = edgeCursor.SjnK;
                zaldaNia.Algorithms.Edge original = GetOriginalEdge(copyEdge);
                target.HjaB(original, source.hja6(copyEdge));
                edgeCursor.fj57();
            }
        }

        internal virtual rAp6 GetCopyNode(rAp6 original)
        {
            return (originalToCopy != null) ? ((rAp6) originalToCopy.Get(original)) : null;
        }

        internal virtual rAp6 GetOriginalNode(rAp6 copy)
        {
            return (copyToOriginal != null) ? ((rAp6) copyToOriginal.Get(copy)) : null;
        }

        internal virtual zaldaNia.Algorithms.Edge GetCopyEdge(zaldaNia.Algorithms.Edge original)
        {
            return (originalToCopyEdge != null) ? ((zaldaNia.Algorithms.Edge) originalToCopyEdge.Get(original)) : null;
        }

        internal virtual zaldaNia.Algorithms.Edge GetOriginalEdge(zaldaNia.Algorithms.Edge copy)
        {
            return (copyToOriginalEdge != null) ? ((zaldaNia.Algorithms.Edge) copyToOriginalEdge.Get(copy)) : null;
        }

        internal virtual void BeforeCopy(ProxyGroup group, LqyC graph)
        {
        }

        internal virtual void AfterLayout(ProxyGroup group, LqyC graph,
            LqyC copy)
        {
        }

        protected internal abstract void Layout(LqyC graph);

        /// <summary>
        /// The two LlQv data keys are carried over only when the source graph has them. Nodes are
        /// copied in a first pass so that every member already has a copy in the second pass. An
        /// edge from BApE(null) is copied only when its Target has a copy, which leaves out edges
        /// to non-members.
        /// </summary>
        private vqgT CreateCopy(Cqsf nodes, LqyC graph)
        {
            vqgT copy = new vqgT();
            IDataProvider firstDataProvider = graph.ijb7(LlQv.TlQ2);
            NqCc firstDataMap = null;
            if (firstDataProvider != null)
            {
                firstDataMap = uhOT.chOk();
                copy.ujeh(LlQv.TlQ2, firstDataMap);
            }
            IDataProvider secondDataProvider = graph.ijb7(LlQv.YlQb);
            NqCc secondDataMap = null;
            if (secondDataProvider != null)
            {
                secondDataMap = uhOT.chOk();
                copy.ujeh(LlQv.YlQb, secondDataMap);
            }
            gqJh nodeCursor = nodes.iqsw();
            while (nodeCursor.vj5N())
            {
                rAp6 original = nodeCursor.qjnJ;
                Bhm5 size = graph.Hja9(original);
                rAp6 copyNode = copy.tjbA();
                copy.Mjem(copyNode, size);
                copy.Hje1(copyNode, graph.Oja1(original));
                originalToCopy.Set(original, copyNode);
                copyToOriginal.Set(copyNode, original);
                secondDataMap?.Set(copyNode, secondDataProvider.Get(original));
                firstDataMap?.Set(copyNode, firstDataProvider.Get(original));
                nodeCursor.fj57();
            }
            gqJh sourceCursor = nodes.iqsw();
            while (sourceCursor.vj5N())
            {
                var original = sourceCursor.qjnJ;
                var copySource = (rAp6) originalToCopy.Get(original);
                fqJR edgeCursor = original.BApE(null);
                while (edgeCursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    rAp6 copyTarget = (rAp6) originalToCopy.Get(edge.Target);
                    if (copyTarget != null)
                    {
                        zaldaNia.Algorithms.Edge copyEdge = copy.fjbV(copySource, copyTarget);
                        originalToCopyEdge.Set(edge, copyEdge);
                        copyToOriginalEdge.Set(copyEdge, edge);
                    }
                    edgeCursor.fj57();
                }
                sourceCursor.fj57();
            }
            return copy;
        }

        /// <summary>
        /// Lets a comparer written for original nodes sort the copy graph by translating both
        /// arguments through GetOriginalNode.
        /// </summary>
        private class OriginalNodeComparer : IComparer<object>
        {
            private readonly IComparer<object> comparer;

            internal OriginalNodeComparer(ProxyLayoutStrategy strategy, IComparer<object> comparer)
            {
                this.strategy = strategy;
                this.comparer = comparer;
            }

            public virtual int Compare(object first, object second)
            {
                rAp6 firstOriginal = strategy.GetOriginalNode((rAp6) first);
                rAp6 secondOriginal = strategy.GetOriginalNode((rAp6) second);
                return comparer.Compare(firstOriginal, secondOriginal);
            }

            private readonly ProxyLayoutStrategy strategy;
        }
    }
}
