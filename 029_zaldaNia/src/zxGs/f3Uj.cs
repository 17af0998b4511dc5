namespace zxGs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using zaldaNia.Graph;

    /// <summary>
    /// For generating larger nested graphs a <see cref="f3Uj"/> can be used.
    /// Each <see cref="f3Uj"/> provides convenience methods for populating and mutating
    /// nested node/subgraph structures through a data-driven approach.
    /// A <see cref="f3Uj"/> instance is constructed over an <see cref="Graph"/> instance.
    /// The graph of a <see cref="f3Uj"/> can neither be changed nor removed over the lifetime of a <see cref="f3Uj"/>.
    /// A <see cref="f3Uj"/> is typically used to build a graph and after that is not reused any longer,
    /// because it tracks ongoing changes in the graph, using resources.
    /// </summary>
    /// <seealso cref="f3Uj.Graph"/>
    public class f3Uj
    {
        private IDictionary<object, zaldaNia.Graph.INode> nodesByItem;
        private IDictionary<zaldaNia.Graph.INode, object> itemsByNode;
        private IDictionary<txO9, object> itemsByEdge;
        private readonly ox6I targetGraph;
        private readonly IDictionary<object, zaldaNia.Graph.INode> nodesById = new Dictionary<object, zaldaNia.Graph.INode>();
        private readonly IDictionary<object, txO9> edgesById = new Dictionary<object, txO9>();
        private readonly HashSet<object> updatedNodeIds = new HashSet<object>();
        private readonly HashSet<object> updatedEdgeIds = new HashSet<object>();
        private readonly IDictionary<object, object> nodeItemsById = new Dictionary<object, object>();
        private readonly IDictionary<object, object> edgeItemsById = new Dictionary<object, object>();
        private readonly List<O37h> generators = new List<O37h>();
        private readonly Y3IH structureHelper = new Y3IH();
        private bool isBuilt;
        private readonly IDictionary<object, System.Collections.Generic.IDictionary<zxZu, System.Collections.Generic.IDictionary<object, sxyv>>> labelCache = new Dictionary<object, System.Collections.Generic.IDictionary<zxZu, System.Collections.Generic.IDictionary<object, sxyv>>>();
        private readonly IDictionary<object, System.Collections.Generic.IDictionary<zxZu, System.Collections.Generic.IDictionary<object, object>>> labelDataCache = new Dictionary<object, System.Collections.Generic.IDictionary<zxZu, System.Collections.Generic.IDictionary<object, object>>>();
        private List<Action<J37Y<f3Uj>>> pendingActions;
        private readonly J37Y<f3Uj> context;

        /// <summary>
        /// Initializes a new instance of the <see cref="f3Uj" /> class
        /// for an <see cref="Graph" /> instance.
        /// </summary>
        /// <param name="graph">A graph. If null, a new graph is used.</param>
        public f3Uj([CanBeNull]ox6I? graph = null)
        {
            targetGraph = graph ?? new nxtG();
            // Packs the graph, the lookups and the callbacks into a single context object that is
            // handed to every queued action, so node sources reach the builder only through it.
            var handlers = new J37Y<f3Uj>();
            handlers.a(this);
            handlers.a(Graph);
            handlers.a(new Func<object, INode>(GetNode));
            handlers.a(new Func<object, txO9>(GetEdge));
            handlers.a(new Func<object, bool>(IsNodeUpdated));
            handlers.b(new Func<object, bool>(IsEdgeUpdated));
            handlers.a(new Action<object, txO9, object>(RegisterEdge));
            handlers.b(new Action<object, txO9, object>(UpdateEdge));
            handlers.c(new Action<object, txO9, object>(RemoveEdge));
            handlers.d(new Action<object, txO9, object>(RegisterUpdatedEdge));
            handlers.a(new Action<object, object, Action<INode>>(structureHelper.K3Ik));
            handlers.a(new Action<sxyv, object>(T05W));
            handlers.b(new Action<sxyv, object>(m0Uo));
            handlers.c(new Action<sxyv, object>(q05E));
            handlers.a(new Func<object, zxZu, System.Collections.Generic.IDictionary<object, sxyv>>(GetLabels));
            handlers.a(new Func<object, zxZu, System.Collections.Generic.IDictionary<object, object>>(GetLabelData));
            context = handlers;
        }

        /// <summary>
        /// Occurs after a <see cref="INode"/> has been added to the <see cref="Graph"/>.
        /// </summary>
        public event EventHandler<s32Z<INode, object>> NodeCreated;

        /// <summary>
        /// Occurs after a <see cref="INode"/>'s properties have been (re)set.
        /// </summary>
        public event EventHandler<s32Z<INode, object>> NodeUpdated;

        /// <summary>
        /// Occurs after a <see cref="INode"/> has been removed from the <see cref="Graph"/>.
        /// </summary>
        public event EventHandler<s32Z<INode, object>> NodeRemoved;

        /// <summary>
        /// Occurs after an <see cref="txO9"/> has been added to the <see cref="Graph"/>.
        /// </summary>
        public event EventHandler<s32Z<txO9, object>> EdgeCreated;

        /// <summary>
        /// Occurs after an <see cref="txO9"/>'s properties have been (re)set.
        /// </summary>
        public event EventHandler<s32Z<txO9, object>> EdgeUpdated;

        /// <summary>
        /// Occurs after an <see cref="txO9"/> has been removed from the <see cref="Graph"/>.
        /// </summary>
        public event EventHandler<s32Z<txO9, object>> EdgeRemoved;

        /// <summary>
        /// Occurs after an <see cref="sxyv"/> has been added to node.
        /// </summary>
        public event EventHandler<s32Z<sxyv, object>> LabelAdded;

        /// <summary>
        /// Occurs after an <see cref="sxyv"/>'s properties have been (re)set.
        /// </summary>
        public event EventHandler<s32Z<sxyv, object>> LabelUpdated;

        /// <summary>
        /// Occurs after an <see cref="sxyv"/> has been removed from node.
        /// </summary>
        public event EventHandler<s32Z<sxyv, object>> LabelRemoved;

        /// <summary>
        /// Gets the graph this builder populates.
        /// </summary>
        /// <seealso cref="f3Uj(ox6I)"/>
        [Fxfb]
        public ox6I Graph
        {
            get { return targetGraph; }
        }

        /// <summary>
        /// Provides a <see cref="E3Nv{seat}"/> instance for generating nodes
        /// that a summarized by some <b>data</b>.
        /// </summary>
        /// <typeparam name="seat">The type of item the data is composed of.</typeparam>
        /// <param name="data">The items that are associated with created nodes.</param>
        /// <param name="idProvider">
        /// Provides a unique id for an instance of <typeparamref name="seat"/>.
        /// </param>
        /// <returns>A configurable data structure for generating nodes.</returns>
        /// <see cref="t3Uf{Xeaz}"/>
        [Fxfb]
        public E3Nv<seat> X3U8<seat>([Fxfb]IEnumerable<seat> data, [CanBeNull]V3vy<seat>? idProvider = null)
        {
            var vector = new E3Nv<seat>(
                new a3vl<seat>
                {
                    l3vt = new v3Iy(GetNodes<seat>)
                },
                idProvider);
            // The returned source is already registered, so the caller need not call t3Uf again.
            t3Uf(data, vector);
            return vector;
        }

        /// <summary>
        /// Provides a <see cref="E3Nv{Ueau}"/> instance for generating groups
        /// that a summarized by some <b>data</b>.
        /// </summary>
        /// <typeparam name="Ueau">The type of item the data is composed of.</typeparam>
        /// <param name="data">The items that are associated with created groups.</param>
        /// <param name="idProvider">
        /// Provides a unique id for an instance of <typeparamref name="Ueau"/>.
        /// </param>
        /// <returns>A configurable data structure for generating groups.</returns>
        /// <see cref="t3Uf{Xeaz}"/>
        [Fxfb]
        public E3Nv<Ueau> Q3Ua<Ueau>([Fxfb]IEnumerable<Ueau> data, [CanBeNull]V3vy<Ueau>? idProvider = null)
        {
            var vector = new E3Nv<Ueau>(
                new a3vl<Ueau>
                {l3vt = new v3Iy(GetGroups<Ueau>), r3vH = _ => true},
                idProvider);
            t3Uf(data, vector);
            return vector;
        }

        /// <summary>
        /// Specifies a <see cref="IEnumerable{T}"/> of source items that a summarized by their <b>id</b>.
        /// </summary>
        /// <typeparam name="Xeaz">The type of items the source represents.</typeparam>
        /// <param name="data">The item source.</param>
        /// <param name="nodesSource">
        /// The node source the items are generated with.
        /// </param>
        /// <seealso cref="Q3Ua{Ueau}(IEnumerable{Ueau}, V3vy{Ueau})"/>
        /// <seealso cref="X3U8{seat}(IEnumerable{seat}, V3vy{seat})"/>
        public void t3Uf<Xeaz>([Fxfb]IEnumerable<Xeaz> data, [Fxfb]E3Nv<Xeaz> nodesSource)
        {
            generators.Add(new N3NI<Xeaz>(data, nodesSource));
        }

        /// <summary>
        /// Replaces the <paramref name="data"/> source for the specified <paramref name="nodesSource"/>
        /// of this builder.
        /// </summary>
        /// <typeparam name="PefW">The node source type.</typeparam>
        /// <param name="nodesSource">The node source to change.</param>
        /// <param name="data">The new data source.</param>
        /// <seealso cref="t3Uf{Xeaz}"/>
        public void i3Ud<PefW>([Fxfb]E3Nv<PefW> nodesSource, [Fxfb]IEnumerable<PefW> data)
        {
            // Matches the node source by reference; the same source registered twice updates only
            // the first generator.
            var gen = (N3NI<PefW>) generators.FirstOrDefault(x => x is N3NI<PefW> y && (object)y.M3N6 == nodesSource);
            if (gen == null)
            {
                throw new ArgumentException("nodesSource not part of this GraphBuilder", nameof(nodesSource));
            }

            // Only the data source is replaced. The graph changes on the next e0Ud.
            gen.c3Ni = data;
        }

        /// <summary>
        /// Populates the <see cref="Graph"/> instance with the current structure.
        /// </summary>
        /// <remarks>
        /// After this method has been called once, <see cref="e0Ud()"/>
        /// synchronizes the structure on every call.
        /// </remarks>
        /// <seealso cref="e0Ud()"/>
        [Fxfb]
        public virtual ox6I S0Uf()
        {
            // Each build or update starts a new action queue, which C3Ui fills. C3Ui therefore
            // must not be called before the first S0Uf or e0Ud.
            pendingActions = new List<Action<J37Y<f3Uj>>>();
            nodesById.Clear();
            nodeItemsById.Clear();
            // A fresh build discards the lazy reverse maps, so they are rebuilt from the new id
            // maps on the next lookup.
            nodesByItem = null;
            itemsByNode = null;
            edgesById.Clear();
            edgeItemsById.Clear();
            itemsByEdge = null;
            structureHelper.p3IJ();
            foreach (var generator in generators)
            {
                C3Ui(generator.B0U8);
            }

            ProcessPendingActions();
            structureHelper.B3I1();
            // Lets the context react once after each completed build pass.
            context.x37z();
            // Only after a completed build does e0Ud switch to incremental sync. If the build
            // throws, the next e0Ud rebuilds from scratch.
            isBuilt = true;
            return targetGraph;
        }

        /// <summary>
        /// Synchronizes the structure the <see cref="Graph"/> instance and includes all pending changes.
        /// </summary>
        /// <seealso cref="S0Uf()" />
        public virtual void e0Ud()
        {
            // The first call performs a full build instead, and that build does no stale removal.
            if (!isBuilt)
            {
                S0Uf();
                return;
            }

            pendingActions = new List<Action<J37Y<f3Uj>>>();
            structureHelper.p3IJ();
            foreach (var generator in generators)
            {
                C3Ui(generator.x0Ua);
            }

            ProcessPendingActions();
            structureHelper.B3I1();
            // Edges are removed before nodes, so edges still attached to stale nodes are discarded
            // through DiscardEdge and raise EdgeRemoved, rather than vanishing as a side effect of
            // removing their node.
            RemoveStaleItems<txO9>(edgesById, updatedEdgeIds, DiscardEdge);
            RemoveStaleItems<zaldaNia.Graph.INode>(nodesById, updatedNodeIds, DiscardNode);
            // Update marks must be cleared only after stale removal, which relies on them to tell
            // kept ids from stale ones; clearing earlier would remove every element.
            ClearUpdateMarks();
            context.x37z();
        }

        /// <summary>
        /// Returns a <see cref="INode"/> that was created based on a provided <b>dataNodeId</b>
        /// or null if there is no such node.
        /// </summary>
        /// <typeparam name="IefP">The node id type.</typeparam>
        /// <param name="id">The provided <b>dataNodeId</b>.</param>
        /// <returns>The <see cref="INode"/> instance mapped to a provided <b>dataNodeId</b>.</returns>
        /// <seealso cref="i0Uy{sefE}(sefE)"/>
        /// <seealso cref="H0UZ(INode)"/>
        /// <seealso cref="H0UZ(txO9)"/>
        [CanBeNull]
        public virtual zaldaNia.Graph.INode r0UL<IefP>([Fxfb]IefP id)
        {
            return nodesById.TryGetValue(id, out var node) ? node : null;
        }

        /// <summary>
        /// Returns a <see cref="INode"/> that was created based on a provided data <b>item</b>
        /// or null if there is no such node.
        /// </summary>
        /// <typeparam name="sefE">The node data type.</typeparam>
        /// <param name="item">The provided data.</param>
        /// <returns>The <see cref="INode"/> instance mapped to a provided data item.</returns>
        /// <seealso cref="r0UL{IefP}(IefP)"/>
        /// <seealso cref="H0UZ(INode)"/>
        /// <seealso cref="H0UZ(txO9)"/>
        [CanBeNull]
        public virtual zaldaNia.Graph.INode i0Uy<sefE>([Fxfb]sefE item)
        {
            // The item-to-node map is built lazily on first lookup from nodesById and
            // nodeItemsById. After that, the Cache and Forget helpers keep it current; while it is
            // null, they skip it.
            if (nodesByItem == null)
            {
                nodesByItem = new Dictionary<object, zaldaNia.Graph.INode>();
                foreach (var pair in nodesById)
                {
                    var id = pair.Key;
                    var mappedNode = pair.Value;
                    if (nodeItemsById.TryGetValue(id, out var value))
                    {
                        // If two ids share an equal item, the last one enumerated wins.
                        nodesByItem[value] = mappedNode;
                    }
                }
            }

            return nodesByItem.TryGetValue(item, out var node) ? node : null;
        }

        /// <summary>
        /// Returns a data item that is mapped to the provided node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The data item.</returns>
        /// <seealso cref="r0UL{IefP}(IefP)"/>
        /// <seealso cref="i0Uy{sefE}(sefE)"/>
        /// <seealso cref="H0UZ(txO9)"/>
        [CanBeNull]
        public virtual object H0UZ([Fxfb]zaldaNia.Graph.INode node)
        {
            // Lazily built reverse map from node to item, kept in step like nodesByItem.
            if (itemsByNode == null)
            {
                itemsByNode = new Dictionary<zaldaNia.Graph.INode, object>();
                foreach (var pair in nodesById)
                {
                    var id = pair.Key;
                    var node1 = pair.Value;
                    if (nodeItemsById.TryGetValue(id, out var value))
                    {
                        itemsByNode[node1] = value;
                    }
                }
            }

            return itemsByNode.TryGetValue(node, out var item) ? item : null;
        }

        /// <summary>
        /// Returns a data item that is mapped to the provided edge.
        /// </summary>
        /// <param name="edge">The edge.</param>
        /// <returns>The data item.</returns>
        /// <seealso cref="r0UL{IefP}(IefP)"/>
        /// <seealso cref="i0Uy{sefE}(sefE)"/>
        /// <seealso cref="H0UZ(INode)"/>
        [CanBeNull]
        public virtual object H0UZ([Fxfb]txO9 edge)
        {
            // Lazily built reverse map from edge to item, kept in step by CacheItemForEdge and
            // ForgetEdge.
            if (itemsByEdge == null)
            {
                itemsByEdge = new Dictionary<txO9, object>();
                foreach (var pair in edgesById)
                {
                    var id = pair.Key;
                    var edge1 = pair.Value;
                    if (edgeItemsById.TryGetValue(id, out var value))
                    {
                        itemsByEdge[edge1] = value;
                    }
                }
            }

            return itemsByEdge.TryGetValue(edge, out var item) ? item : null;
        }

        private void RegisterEdge(object id, [Fxfb]txO9 edge, object item)
        {
            edgesById[id] = edge;
            edgeItemsById[id] = item;
            CacheItemForEdge(item, edge);
            P0CE(edge, item);
        }

        /// <summary>
        /// Marks the id so that the stale pass keeps the edge, then registers it as new and raises
        /// EdgeCreated.
        /// </summary>
        private void RegisterUpdatedEdge(object id, [Fxfb]txO9 edge, object item)
        {
            updatedEdgeIds.Add(id);
            RegisterEdge(id, edge, item);
        }

        /// <summary>
        /// The edge object stays mapped under the same id; only the item changes, and EdgeUpdated
        /// is raised.
        /// </summary>
        private void UpdateEdge(object id, [Fxfb]txO9 edge, object item)
        {
            updatedEdgeIds.Add(id);
            edgeItemsById[id] = item;
            CacheItemForEdge(item, edge);
            N0Ur(edge, item);
        }

        private INode GetNode(object id)
        {
            if (nodesById.TryGetValue(id, out var node))
            {
                // This loop body always returns on its first pass, so it acts as an if. A node
                // that is no longer in the graph is dropped from all maps here, and null is
                // returned so the caller creates it again.
                while (targetGraph.BSo8(node))
                {
                    return node;
                }

                DiscardNode(id, node);
            }

            return null;
        }

        private void DiscardNode(object id, INode node)
        {
            nodesById.Remove(id);
            // Reads the item before the id mappings are removed; the indexer throws if the id has
            // no item, so nodesById and nodeItemsById must always hold the same ids.
            var item = nodeItemsById[id];
            // NodeRemoved is raised while the node is still mapped, before the reverse caches are
            // pruned.
            e0Qz(node, item);
            nodeItemsById.Remove(id);
            ForgetNodeItem(item);
            ForgetNode(node);
            // Drops any label dictionaries cached for this node, so a later node reusing the owner
            // slot starts with none.
            ForgetOwner(node);
        }

        private void ForgetNodeItem(object item)
        {
            if (nodesByItem != null)
            {
                nodesByItem.Remove(item);
            }
        }

        private void ForgetNode(INode node)
        {
            if (itemsByNode != null)
            {
                itemsByNode.Remove(node);
            }
        }

        private void ForgetEdge(txO9 edge)
        {
            if (itemsByEdge != null)
            {
                itemsByEdge.Remove(edge);
            }
        }

        private bool IsNodeUpdated(object id)
        {
            return updatedNodeIds.Contains(id);
        }

        private bool IsEdgeUpdated(object id)
        {
            return updatedEdgeIds.Contains(id);
        }

        /// <summary>
        /// Callback for a node created during a full build: it maps the node, raises NodeCreated,
        /// then queues the source's follow-up work for that node. The node is not marked as
        /// updated.
        /// </summary>
        internal Action<object, INode, object> f3U4<Tefc>(E3Nv<Tefc> nodesSource)
        {
            return (id, node, item) =>
            {
                nodesById[id] = node;
                nodeItemsById[id] = item;
                CacheNodeItem(item, node);
                CacheItemForNode(item, node);
                P0CP(node, item);
                structureHelper.S3IT(id, node);
                C3Ui(m => nodesSource.J3Ic(m, id, node, item));
            };
        }

        /// <summary>
        /// Callback for a node created during an incremental update. It is marked as updated so
        /// that the stale pass keeps it.
        /// </summary>
        internal Action<object, INode, object> H3U9<refw>(E3Nv<refw> nodesSource)
        {
            return (id, node, item) =>
            {
                nodesById[id] = node;
                nodeItemsById[id] = item;
                CacheNodeItem(item, node);
                CacheItemForNode(item, node);
                updatedNodeIds.Add(id);
                P0CP(node, item);
                structureHelper.S3IT(id, node);
                C3Ui(m => nodesSource.v3Iw(m, id, node, item));
            };
        }

        /// <summary>
        /// Callback for an existing node whose item may have changed. The old item is removed from
        /// the item map first, so looking up the replaced item no longer finds this node.
        /// </summary>
        internal Action<object, INode, object> V3UQ<refx>(E3Nv<refx> nodesSource)
        {
            return (id, node, item) =>
            {
                nodesById[id] = node;
                // Throws if the id was never mapped; this callback only applies to nodes that
                // already exist.
                var oldItem = nodeItemsById[id];
                nodeItemsById[id] = item;
                CacheNodeItem(item, node, oldItem);
                CacheItemForNode(item, node);
                updatedNodeIds.Add(id);
                h0Ul(node, item);
                structureHelper.S3IT(id, node);
                C3Ui(m => nodesSource.v3Iw(m, id, node, item));
            };
        }

        private void CacheNodeItem(object item, INode node, object oldItem = null)
        {
            if (nodesByItem != null)
            {
                // A null old item means a new node, so there is no stale key to remove.
                if (oldItem != null)
                {
                    nodesByItem.Remove(oldItem);
                }

                nodesByItem[item] = node;
            }
        }

        private void CacheItemForNode(object item, INode node)
        {
            if (itemsByNode != null)
            {
                itemsByNode[node] = item;
            }
        }

        private void CacheItemForEdge(object item, txO9 edge)
        {
            if (itemsByEdge != null)
            {
                itemsByEdge[edge] = item;
            }
        }

        private void ClearUpdateMarks()
        {
            updatedNodeIds.Clear();
            updatedEdgeIds.Clear();
        }

        private void RemoveStaleItems<pef3>(IDictionary<object, pef3> itemsById, ICollection<object> updatedIds, Action<object, pef3> discard)
            where pef3 : GxZi
        {
            // Iterates over a copy because discard removes entries from the same dictionary.
            foreach (var pair in itemsById.ToList())
            {
                var id = pair.Key;
                var item = pair.Value;
                // Ids marked during this update pass are kept; every other id is stale.
                if (updatedIds.Contains(id))
                {
                    continue;
                }

                // The element may already have been removed by hand or along with its owner, so it
                // is only removed from the graph if still present. It is discarded from the maps
                // either way.
                if (targetGraph.BSo8(item))
                {
                    targetGraph.Remove(item);
                }

                discard(id, item);
            }
        }

        private void RemoveEdge(object id, [Fxfb]txO9 edge, object item)
        {
            DiscardEdge(id, edge);
        }

        private txO9 GetEdge(object id)
        {
            if (edgesById.TryGetValue(id, out var edge))
            {
                // Acts as an if: an edge no longer in the graph is discarded and null is returned.
                while (targetGraph.BSo8(edge))
                {
                    return edge;
                }

                DiscardEdge(id, edge);
            }

            return null;
        }

        private void DiscardEdge(object id, txO9 edge)
        {
            edgesById.Remove(id);
            // Same rule as for nodes: edgesById and edgeItemsById must hold the same ids, or the
            // indexer throws.
            var item = edgeItemsById[id];
            g0CW(edge, item);
            edgeItemsById.Remove(id);
            ForgetEdge(edge);
            ForgetOwner(edge);
        }

        internal void C3Ui(Action<J37Y<f3Uj>> action)
        {
            pendingActions.Add(action);
        }

        private void ProcessPendingActions()
        {
            // Caps the number of queued actions run in one pass at about 4 million (0x400000), so
            // actions that keep re-queueing each other end in an InvalidOperationException rather
            // than looping forever.
            var remaining = 0x400000;
            // The limit counter is shared by every pass of the outer loop, not reset per pass.
            while(true)
            {
                while(pendingActions.Count > 0)
                {
                    if (--remaining > 0)
                    {
                        // Takes the newest action first (LIFO), so the work an action queues, such
                        // as a node's children, runs before earlier siblings that are still
                        // waiting.
                        var action = pendingActions[pendingActions.Count - 1];
                        pendingActions.RemoveAt(pendingActions.Count - 1);
                        action.Invoke(context);
                        continue;
                    }
                    throw new InvalidOperationException("Recursion limit reached.");
                }

                // The structure helper runs after the queue drains and may queue more actions; the
                // outer loop repeats until it queues none.
                structureHelper.b3IA();
                if (pendingActions.Count <= 0)
                {
                    break;
                }
            }
        }

        private System.Collections.Generic.IDictionary<object, sxyv>? GetLabels(object id, zxZu owner)
        {
            if (!labelCache.TryGetValue(id, out var labelsByOwner))
            {
                labelsByOwner = new Dictionary<zxZu, System.Collections.Generic.IDictionary<object, sxyv>>();
                labelCache.Add(id, labelsByOwner);
            }

            // A cached label dictionary is returned only while its owner is still in the graph. A
            // removed owner is purged from all label caches and null is returned.
            if (labelsByOwner.TryGetValue(owner, out var labels))
            {
                if (targetGraph.BSo8(owner))
                {
                    return labels;
                }

                ForgetOwner(owner);
                return null;
            }

            // No dictionary is created for an owner that is not in the graph, so removed owners
            // never enter the cache.
            if (!targetGraph.BSo8(owner))
            {
                return null;
            }

            labels = new Dictionary<object, sxyv>();
            labelsByOwner.Add(owner, labels);
            return labels;
        }

        private System.Collections.Generic.IDictionary<object, object>? GetLabelData(object id, zxZu owner)
        {
            if (!labelDataCache.TryGetValue(id, out var dataByOwner))
            {
                dataByOwner = new Dictionary<zxZu, System.Collections.Generic.IDictionary<object, object>>();
                labelDataCache.Add(id, dataByOwner);
            }

            // Same owner-liveness rule as GetLabels, applied to the label data cache.
            if (dataByOwner.TryGetValue(owner, out var data))
            {
                if (targetGraph.BSo8(owner))
                {
                    return data;
                }

                ForgetOwner(owner);
                return null;
            }

            if (!targetGraph.BSo8(owner))
            {
                return null;
            }

            data = new Dictionary<object, object>();
            dataByOwner.Add(owner, data);
            return data;
        }

        /// <summary>
        /// Scans every id's entry, because one owner can hold labels under several ids.
        /// </summary>
        private void ForgetOwner(zxZu owner)
        {
            foreach (var labels in labelCache.Values)
            {
                labels.Remove(owner);
            }

            foreach (var data in labelDataCache.Values)
            {
                data.Remove(owner);
            }
        }

        /// <summary>
        /// Raises the event that occurs after a <see cref="INode"/> has been added to the <see cref="Graph"/>.
        /// </summary>
        protected virtual void P0CP([Fxfb]INode node, [Fxfb]object dataItem)
        {
            NodeCreated?.Invoke(this, new s32Z<INode, object>(targetGraph, node, dataItem));
        }

        /// <summary>
        /// Raises the event that occurs after a <see cref="INode"/>'s properties have been (re)set.
        /// </summary>
        protected virtual void h0Ul([Fxfb]INode node, [Fxfb]object dataItem)
        {
            NodeUpdated?.Invoke(this, new s32Z<INode, object>(targetGraph, node, dataItem));
        }

        /// <summary>
        /// Raises the event that occurs after a <see cref="INode"/> has been removed from the <see cref="Graph"/>.
        /// </summary>
        protected virtual void e0Qz([Fxfb]INode node, [Fxfb]object dataItem)
        {
            NodeRemoved?.Invoke(this, new s32Z<INode, object>(targetGraph, node, dataItem));
        }

        /// <summary>
        /// Raises the event that occurs after an <see cref="txO9"/> has been added to the <see cref="Graph"/>.
        /// </summary>
        protected virtual void P0CE([Fxfb]txO9 edge, [Fxfb]object dataItem)
        {
            EdgeCreated?.Invoke(this, new s32Z<txO9, object>(targetGraph, edge, dataItem));
        }

        /// <summary>
        /// Raises the event that occurs after an <see cref="txO9"/>'s properties have been (re)set.
        /// </summary>
        protected virtual void N0Ur([Fxfb]txO9 edge, [Fxfb]object dataItem)
        {
            EdgeUpdated?.Invoke(this, new s32Z<txO9, object>(targetGraph, edge, dataItem));
        }

        /// <summary>
        /// Raises the event that occurs after an <see cref="txO9"/> has been removed from the <see cref="Graph"/>.
        /// </summary>
        protected virtual void g0CW([Fxfb]txO9 edge, [Fxfb]object dataItem)
        {
            EdgeRemoved?.Invoke(this, new s32Z<txO9, object>(targetGraph, edge, dataItem));
        }

        /// <summary>
        /// Raises the event that occurs after an <see cref="sxyv"/> has been added to node.
        /// </summary>
        protected virtual void T05W([Fxfb]sxyv label, [Fxfb]object dataItem)
        {
            LabelAdded?.Invoke(this, new s32Z<sxyv, object>(targetGraph, label, dataItem));
        }

        /// <summary>
        /// Raises the event that occurs after an <see cref="sxyv"/>'s properties have been (re)set.
        /// </summary>
        protected virtual void m0Uo([Fxfb]sxyv label, [Fxfb]object dataItem)
        {
            LabelUpdated?.Invoke(this, new s32Z<sxyv, object>(targetGraph, label, dataItem));
        }

        /// <summary>
        /// Raises the event that occurs after an <see cref="sxyv"/> has been removed from node.
        /// </summary>
        protected virtual void q05E([Fxfb]sxyv label, [Fxfb]object dataItem)
        {
            LabelRemoved?.Invoke(this, new s32Z<sxyv, object>(targetGraph, label, dataItem));
        }

        private n3E7 GetNodes<T>() => Graph.w0lk;

        private n3E7 GetGroups<T>() => Graph.B0oo;
    }
}
